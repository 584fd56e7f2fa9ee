namespace Common
{
    public class Other
    {
        public void DosCommand(string cmdStr)
        {
            System.Diagnostics.Process process = new System.Diagnostics.Process();
            process.StartInfo.FileName = @"C:\Windows\System32\cmd.exe";
            process.StartInfo.Verb = "runas";//以管理员身份运行
            process.StartInfo.UseShellExecute = false;//是否指定操作系统外壳进程启动程序
            process.StartInfo.RedirectStandardInput = true;//是否从流中读取
            process.StartInfo.RedirectStandardOutput = true;//是否写入流
            process.StartInfo.RedirectStandardError = true;//重定向标准错误输出
            process.StartInfo.CreateNoWindow = false;//是否在新窗口中启动该进程的值
            process.Start();
            // The redirected output is read and dropped as it comes, so cmd never waits on a
            // full pipe.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // The trailing "exit" makes cmd terminate after the command. The method returns
            // without waiting.
            process.StandardInput.WriteLine(cmdStr);//向cmd窗口发送输入信息
            process.StandardInput.WriteLine("exit");
        }
    }
}
