/*
 * Helpers for a Windows desktop program that copy, delete, rename and list files and folders, read
 * and write text in a detected encoding, keep colon-separated key files, inspect images by their
 * header bytes, hash files, zip and unzip archives, kill processes or close windows, and fetch
 * text or files over HTTP. Text reads decode through GetFileType, which inspects BOMs and checks
 * UTF-8 validity; writes go through WriteFile, which maps an encoding name via Str2Encoding and
 * creates missing folders. The static isRemote flag is shared by every network call: a failed
 * fetch in GetTxtFromUri or CopyFileFromUri sets it to 0, and from then on downloads, fetches and
 * remote error reports return at once. WriteLog appends to a size-capped log and sends errlog.txt
 * entries to a remote site through GetTxtFromUri. Many methods swallow exceptions and signal
 * failure through sentinel return values instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Net;
using Ionic.Zip;

namespace Common
{
    /// <summary>
    /// Mixes static helpers with instance ones. The instance methods keep no fields, so a fresh
    /// instance serves any call. The static isRemote flag is the only shared state.
    /// </summary>
    public class FileSystemOperation
    {
        #region 文件复制、删除、移动、重命List列出、文本写入读取等
        /// <summary>
        /// Win32 SendMessage, used only by CloseWindow. It returns after the target window has
        /// handled the message.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(
        IntPtr hWnd, // handle to destination window
        int Msg, // message
        int wParam, // first message parameter
        int lParam // second message parameter
        );


        /// <summary>
        /// 复制二进制文件,备份文件，不提示错误
        /// </summary>
        /// <param name="sourceFile">例如：d:\z1.txt</param>
        /// <param name="destFile">例如：d:\a2.txt</param>
        /// <param name="overWrite">true为覆盖原文件</param>
        public static int FileCopy(string sourceFile, string destFile, bool overWrite = true)
        {
            // Returns 1 only when File.Copy completes. A missing source or any copy error, such as
            // an existing destFile with overWrite false, yields 0.
            int re = 0;
            if (!File.Exists(sourceFile)) return re;
            try
            {
                File.Copy(sourceFile, destFile, overWrite);
                re = 1;
            }
            catch
            {
            }
            return re;
        }

        /// <summary>
        /// 复制文件，兼容版本
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="aimPath"></param>
        /// <param name="destFile"></param>
        public static void CopyFile(string sourceFile, string aimPath, string destFile = "")
        {
            // Forwards to CopyFileNum and drops its status code, so callers of this overload
            // cannot tell success from failure.
            CopyFileNum(sourceFile, aimPath, destFile);
        }

        /// <summary>
        /// 目标文件所在路径不存在会自动建立
        /// </summary>
        /// <param name="sourceFile"></param>
        /// <param name="aimPath"></param>
        /// <param name="destFile"></param>
        /// <returns>-1异常 0文件不存在 1成功</returns>
        public static int CopyFileNum(string sourceFile, string aimPath, string destFile = "")
        {
            try
            {
                // With no destFile, the name after the last backslash is kept; for example,
                // d:\z1.txt gives z1.txt.
                string destPath = destFile;
                if (destFile == "")
                {
                    int n = sourceFile.LastIndexOf("\\");
                    if (n > 0)
                    {
                        destPath = sourceFile.Substring(n + 1);
                    }
                }

                // The target folder is created before the source is checked, so it exists
                // afterwards even when 0 is returned.
                if (!Directory.Exists(aimPath))
                {
                    Directory.CreateDirectory(aimPath);
                }
                FileInfo t = new FileInfo(sourceFile);
                if (t.Exists)
                {
                    // The join doubles a separator when aimPath ends with one, and the Replace
                    // collapses it: e:\bak\ plus z1.txt becomes e:\bak\z1.txt. An existing target
                    // is overwritten.
                    string edsfile = (aimPath + "\\" + destPath).Replace("\\\\", "\\");
                    t.CopyTo(edsfile, true);
                    return 1;
                }
                return 0;
            }
            catch (Exception)
            {
                // Any failure in folder creation or copying, including bad path characters, maps
                // to -1.
                return -1;
            }
        }

        /// <summary>
        /// 把源文件夹下的文件和子文件夹复制到目标文件夹下
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="destPath"></param>
        public static void CopyFolder(string sourcePath, string destPath)
        {
            // Recurses depth first, recreating each subfolder under destPath with the same name. A
            // missing sourcePath does nothing.
            if (Directory.Exists(sourcePath))
            {
                //目标路径不存在则创建相应的目录
                if (!Directory.Exists(destPath))
                {
                    try
                    {
                        Directory.CreateDirectory(destPath);
                    }
                    catch (Exception)
                    {
                    }
                }
                try
                {
                    List<string> files = new List<string>(Directory.GetFiles(sourcePath));
                    foreach (string f in files)
                    {
                        // Each file copy has its own catch, so one locked or unreadable file is
                        // skipped while the rest still copy over existing targets.
                        try
                        {
                            File.Copy(f, destPath + "\\" + Path.GetFileName(f), true);
                        }
                        catch
                        {
                        }
                    }
                    //获得源文件夹下所有子文件夹列表
                    List<string> folders = new List<string>(Directory.GetDirectories(sourcePath));
                    foreach (string folder in folders)
                    {
                        // An error while listing a folder ends only that level's loops; the outer
                        // catch keeps the calling level going.
                        CopyFolder(folder, destPath + "\\" + Path.GetFileName(folder));
                    }
                }
                catch
                {
                }
            }
        }
       
        /// <summary>
        /// Unlike CopyFolder, this flattens the tree: every file from every subfolder lands
        /// directly in destPath. A later file with the same name overwrites an earlier one, so
        /// a\x.txt and a\b\x.txt leave one x.txt holding the subfolder's copy. Copy errors are not
        /// caught and propagate to the caller.
        /// </summary>
        public static void CopyFolderFile(string sourcePath, string destPath)
        {
            if (Directory.Exists(sourcePath))
            {
                //目标路径不存在则创建相应的目录
                if (!Directory.Exists(destPath))
                {
                    try
                    {
                        Directory.CreateDirectory(destPath);
                    }
                    catch (Exception)
                    {
                    }
                }
                List<string> files = new List<string>(Directory.GetFiles(sourcePath));
                foreach (string f in files)
                {
                    File.Copy(f, destPath + "\\" + Path.GetFileName(f), true);
                }
                //获得源文件夹下所有子文件夹列表
                List<string> folders = new List<string>(Directory.GetDirectories(sourcePath));
                foreach (string folder in folders)
                {
                    CopyFolderFile(folder, destPath);
                }

            }
        }
        /// <summary>
        ///  根据路径删除相应的文件或文件夹
        /// </summary>
        /// <param name="path">路径</param>
        public static void DeleteFile(string path)//删除目录
        {
            // Accepts either a file or a folder path; a folder is removed with all its contents. A
            // missing path or any delete error is silently ignored.
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                else if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        ///  根据路径删除相应的文件或文件夹
        /// </summary>
        /// <param name="path">路径</param>
        public static void DeleteFDWithoutSelf(string path)//删除目录
        {
            // Empties a folder but keeps the folder itself; given a file path, it just deletes the
            // file. One try covers the whole run, so the first failure stops deletion of the
            // remaining items without any report.
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                else if (Directory.Exists(path))
                {
                    List<string> files = new List<string>(Directory.GetFiles(path));
                    foreach (string f in files)
                    {
                        File.Delete(f);
                    }
                    //获得路径文件夹下所有子文件夹列表
                    List<string> folders = new List<string>(Directory.GetDirectories(path));
                    foreach (string folder in folders)
                    {
                        Directory.Delete(folder, true);
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// 修改文件名，返回1成功，0失败
        /// </summary>
        /// <param name="sourcePath">文件路径</param>
        /// <param name="sourceFileName">原名字</param>
        /// <param name="destinationFileName">目的文件名</param>
        /// <returns></returns>
        public int FileRename(string sourcePath, string sourceFileName, string destinationFileName)
        {
            // Both names are joined to sourcePath with a backslash, so the rename stays inside one
            // folder. An existing target file is deleted first so that File.Move does not fail on
            // it. Returns 1 on success, or 0 if the source is missing or anything throws.
            int re = 0;
            string sourceFile = sourcePath + "\\" + sourceFileName;
            string destinationFile = sourcePath + "\\" + destinationFileName;
            try
            {
                if (!File.Exists(sourceFile)) return re;
                if (File.Exists(destinationFile))
                {
                    DeleteFile(destinationFile);
                }
                File.Move(sourceFile, destinationFile);
                re = 1;
            }
            catch
            {
                re = 0;
            }
            return re;
        }

        /// <summary>
        /// 字符串转编码
        /// </summary>
        /// <param name="enCoding">"ASCII", "Unicode", "UTF-7", "UTF-8","UTF-32"</param>
        /// <returns></returns>
        private static Encoding Str2Encoding(string enCoding = "GB2312")
        {
            // Matching ignores case and surrounding spaces. Any name without a case of its own,
            // including the default GB2312, falls back to Encoding.Default.
            string code = enCoding.Trim().ToLower();
            Encoding encoding = Encoding.Default;
            switch (code)
            {
                case "ascii":
                    encoding = Encoding.ASCII;
                    break;
                case "unicode":
                    encoding = Encoding.Unicode;
                    break;
                case "utf-7":
                    encoding = Encoding.UTF7;
                    break;
                case "utf-8":
                    encoding = Encoding.UTF8;
                    break;
                case "utf-32":
                    encoding = Encoding.UTF32;
                    break;
                default:
                    encoding = Encoding.Default;
                    break;
            }
            return encoding;
        }

        /// <summary>
        /// 重写，文件不存在会创建
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileTxt"></param>
        /// <param name="enCoding">编码格式</param>
        public static void WriteFile(string fileName, string fileTxt, string enCoding = "GB2312")//写文件
        {
            // Collapses doubled backslashes. Running the Replace twice also reduces a run of four
            // backslashes to one.
            fileName = fileName.Replace("\\\\", "\\");
            fileName = fileName.Replace("\\\\", "\\");
            FileInfo FolderWrite = new FileInfo(fileName);
            string strPathEz = FolderWrite.DirectoryName;
            try
            {
                // The parent folder is created first so that WriteAllText can create the file.
                // Existing content is replaced, and any error, such as an invalid path, is
                // swallowed.
                if (!Directory.Exists(strPathEz))
                {
                    Directory.CreateDirectory(strPathEz);
                }

                // For utf-8 this is Encoding.UTF8, which writes a byte order mark that GetFileType
                // later recognises.
                Encoding encode = Str2Encoding(enCoding);
                File.WriteAllText(fileName, fileTxt, encode);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 读单文件 -只读第一行数据，适用于配置文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="enCoding"></param>
        /// <returns></returns>
        public static string ReadSingleFile(string fileName, string enCoding = "GB2312")
        {
            // Returns the first line without its line break. A missing file gives an empty string,
            // and so does an empty one, since GetFileType reports UTF8 for it and ReadLine returns
            // null.
            string retStr = "";
            if (!File.Exists(fileName))
            {
                return retStr;
            }
            FileStream streamRead = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            // The decoding is chosen by GetFileType from the file's own bytes; it opens and reads
            // the file separately before this reader starts.
            StreamReader streamReader = new StreamReader(streamRead, GetFileType(fileName));
            streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
            string firstLine = streamReader.ReadLine();
            if (firstLine != null)
            {
                retStr = firstLine;
            }
            streamReader.Close();
            streamRead.Close();
            return retStr;
        }

        /// <summary>
        /// 读多文件行，转数组
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="enCoding"></param>
        /// <returns></returns>
        public static List<string> ReadMultiFileToList(string fileName, string enCoding = "GB2312")
        {
            // Blank and whitespace-only lines are dropped, so list indexes do not match file line
            // numbers. A missing file gives an empty list, and a read error keeps the lines read
            // so far.
            List<string> retList = new List<string>();
            if (!File.Exists(fileName))
            {
                return retList;
            }
            try
            {
                FileStream streamRead = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                StreamReader streamReader = new StreamReader(streamRead, GetFileType(fileName));
                streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
                string sLine = streamReader.ReadLine();
                while (sLine != null)
                {
                    if (sLine.Trim() != "") retList.Add(sLine);
                    sLine = streamReader.ReadLine();
                }
                streamReader.Close();
                streamRead.Close();
            }
            catch { }
            return retList;
        }

        /// <summary>
        /// 读多文件行，转字符串
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="enCoding"></param>
        /// <returns></returns>
        public static string ReadMultiFileToStr(string fileName, string enCoding = "GB2312", string split = "")
        {
            // Appends split after every line, the last one included: lines a and b with split ","
            // give "a,b,". With the default empty split, the lines run together with no breaks.
            StringBuilder retSb = new StringBuilder();
            if (!File.Exists(fileName))
            {
                return retSb.ToString();
            }
            FileStream streamRead = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            StreamReader streamReader = new StreamReader(streamRead, GetFileType(fileName));
            streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
            string sLine = streamReader.ReadLine();
            while (sLine != null)
            {
                retSb.Append(sLine);
                retSb.Append(split);
                sLine = streamReader.ReadLine();
            }
            streamReader.Close();
            streamRead.Close();
            return retSb.ToString();
        }
        /// <summary>
        /// Builds a flat text listing. A folder's files come first as [F]name-, then each subfolder
        /// appears as [P]name- followed at once by its own listing. A folder with x.txt and
        /// sub\y.txt gives [F]x.txt-[P]sub-[F]y.txt-, and a missing folder gives an empty string.
        /// </summary>
        public string ReadFoldList(string sourcePath)
        {
            StringBuilder retSb = new StringBuilder();
            if (Directory.Exists(sourcePath))
            {
                List<string> files = new List<string>(Directory.GetFiles(sourcePath));
                foreach (string f in files)
                {
                    retSb.Append("[F]");
                    retSb.Append(Path.GetFileName(f));
                    retSb.Append("-");
                }
                //获得源文件夹下所有子文件夹列表
                List<string> folders = new List<string>(Directory.GetDirectories(sourcePath));
                foreach (string folder in folders)
                {
                    retSb.Append("[P]");
                    retSb.Append(Path.GetFileName(folder));
                    retSb.Append("-");
                    retSb.Append(ReadFoldList(folder));
                }

            }
            else
            { }
            return retSb.ToString();
        }
        #endregion

        /// <summary>
        /// 读取模拟数据存取文件,冒号分隔，需要进行转义替换
        /// </summary>
        /// <param name="dataFile"></param>
        /// <param name="clpara"></param>
        /// <returns></returns>
        public static string GetValueFromSimDataFile(string dataFile, string clpara)
        {
            // Each line's key is the part StringOper.GetLeftStr takes for the colon, compared
            // ignoring case. The first match wins and its GetRightStr part is returned. No match,
            // or a missing file, gives an empty string.
            List<string> fileList = ReadMultiFileToList(dataFile, "GB2312");
            foreach (string l1 in fileList)
            {
                string pitem = StringOper.GetLeftStr(l1, ":");
                if (pitem.ToUpper() == clpara.ToUpper())
                {
                    string value = StringOper.GetRightStr(l1, ":");
                    return value;
                }
            }
            return "";
        }
        /// <summary>
        /// 写模拟数据存取文件，冒号分隔，需要进行转义替换
        /// </summary>
        /// <param name="dataFile"></param>
        /// <param name="clpara"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int SetValueToSimDataFile(string dataFile, string clpara, string value)
        {
            // Reads through ReadMultiFileToList, so blank lines vanish when the file is written
            // back.
            List<string> fileList = ReadMultiFileToList(dataFile, "GB2312");
            StringBuilder sb = new StringBuilder();
            int bn = 0;
            for (int v = 0; v < fileList.Count; v++)
            {
                string pitem = StringOper.GetLeftStr(fileList[v], ":");
                // Every line whose key matches is updated, so duplicate keys all receive the new
                // value.
                if (pitem.ToUpper() == clpara.ToUpper())
                {
                    bn = 1;
                    string oldvalue = StringOper.GetRightStr(fileList[v], ":");
                    // When the stored value is blank, value is appended to the line as it stands,
                    // so KEY: becomes KEY:9. Otherwise the line is rebuilt from the key text, so
                    // KEY:5 becomes KEY:9.
                    if ((oldvalue == null ? "" : oldvalue).Trim() == "")
                    {
                        fileList[v] = fileList[v] + value;
                    }
                    else
                    {
                        fileList[v] = pitem + ":" + value;
                    }
                }
                sb.Append(fileList[v]);
                sb.Append("\r\n");
            }
            // A key that was not found is added as a new key:value line at the end.
            if (bn == 0)
            {
                sb.Append(clpara);
                sb.Append(":");
                sb.Append(value);
                sb.Append("\r\n");
            }
            // The whole file is rewritten through WriteFile, where GB2312 maps to
            // Encoding.Default. The return value is 1 whether or not that write succeeded.
            FileSystemOperation.WriteFile(dataFile, sb.ToString(), "GB2312");
            return 1;
        }

        /// <summary>
        /// 如果文件夹不存在，创建文件夹
        /// </summary>
        /// <param name="destPath"></param>
        public static void CreateFolderIfNotExist(string destPath)
        {
            // A creation error is swallowed, so the folder may still be missing on return.
            if (!Directory.Exists(destPath))
            {
                try
                {
                    Directory.CreateDirectory(destPath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 获取上级路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string getFatherPath(string path)
        {
            // Turns forward slashes into backslashes, adds a trailing backslash and collapses
            // doubles, so d:/a/b and d:\a\b\ both yield d:\a. A root such as d:\ has no parent and
            // gives an empty string.
            string path1 = path.Replace("/", "\\") + "\\";
            path1 = path1.Replace("\\\\", "\\");
            path1 = path1.Replace("\\\\", "\\");
            DirectoryInfo dirInfo = new DirectoryInfo(path1);
            DirectoryInfo parentInfo = dirInfo.Parent;
            if (parentInfo == null) return "";
            string npath = parentInfo.FullName;
            return npath;
        }
        /// <summary>
        /// 根据文件头获取实际文件类型
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFileHexCode(string path)
        {
            // Returns the first 16 bytes as 32 upper-case hex digits. A missing file gives NONE,
            // and a file under 16 bytes gives SHORT because ReadByte throws at the end of the
            // stream. The finally block closes the reader and the stream on both paths.
            if (!File.Exists(path))
            {
                return "NONE";
            }
            Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            // Read the first 16 bytes from the stream...
            BinaryReader r = new BinaryReader(stream);
            StringBuilder hexCode = new StringBuilder();
            try
            {
                byte b;
                for (int i = 0; i < 16; i++)
                {
                    b = r.ReadByte();
                    hexCode.Append(b.ToString("X2"));
                }
            }
            catch
            {
                return "SHORT";
            }
            finally
            {
                r.Close();
                stream.Close();
            }
            return hexCode.ToString();
        }

        /// <summary>
        /// 获取文件扩展名含义
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string ExtensionCodeToName(string code)
        {
            // Looks the code up as an exact string; anything not listed returns NONE. Some names
            // appear under more than one key; TXT, for example, appears under three.
            string ret;
            switch (code)
            {
                case "3780": ret = "PDF"; break;
                case "4059": ret = "SGF"; break;
                case "4742": ret = "JS"; break;
                case "4946": ret = "TXT"; break;
                case "5666": ret = "PSD"; break;
                case "6033": ret = "HTM,HTML"; break;
                case "6063": ret = "XML"; break;
                case "6395": ret = "HLP"; break;
                case "7384": ret = "CHM"; break;
                case "7790": ret = "EXE,DLL,COM"; break;
                case "8075": ret = "ZIP,XLSX,PPTX,MMAP"; break;
                case "8269": ret = "REG"; break;
                case "8297": ret = "RAR"; break;
                case "70105": ret = "LOG"; break;
                case "104116": ret = "TXT"; break;
                case "208207": ret = "XLS.DOC.PPT,DOCX,XLSX"; break;
                case "255254": ret = "RDP,SQL"; break;
                case "117115": ret = "CS"; break;
                case "119105": ret = "JS"; break;
                case "10056": ret = "BTSEED"; break;
                case "64101": ret = "BAT"; break;
                case "255216": ret = "JPG"; break;
                case "13780": ret = "PNG"; break;
                case "6677": ret = "BMP"; break;
                case "7173": ret = "GIF"; break;
                case "239187": ret = "TXT,ASPX,ASP,SQL"; break;
                default: ret = "NONE"; break;
            }
            return ret;
        }

        /// <summary>
        /// 获取图片尺寸,和大小
        /// </summary>
        /// <param name="picName">图片名称</param>
        /// <returns></returns>
        public string GetPicSizeStr(string picName)
        {
            // Images are recognised by the leading hex digits from GetFileHexCode, not by
            // extension. The result packs width, height and byte size: an 800 by 600 file of 52341
            // bytes gives W800H600S52341. Non-images and files that cannot be loaded give 0000.
            string rstStr = "0000";
            string hc0 = GetFileHexCode(picName);
            //jpg、bmp、gif、png文件
            if (hc0.IndexOf("FFD8") == 0 || hc0.IndexOf("424D") == 0 || hc0.IndexOf("4749") == 0 || hc0.IndexOf("8950") == 0)
            {
                Bitmap bmp = FileToBitmap(picName);
                if (bmp == null) return rstStr;
                FileInfo fI = new FileInfo(picName);
                rstStr = "W" + bmp.Size.Width + "H" + bmp.Size.Height + "S" + fI.Length.ToString();
                bmp.Dispose();
            }
            return rstStr;
        }
        /// <summary>
        /// 取图片中心和四角5个点颜色
        /// </summary>
        public string GetPicColorStr(string picName)
        {
            // The default string keeps the five-point layout with placeholder colours. The points
            // are 0 centre, 1 top right, 2 top left, 3 bottom left and 4 bottom right, each
            // written as #RRGGBB by ColorTranslator.ToHtml with alpha dropped. A 1 by 1 image
            // gives the same pixel five times.
            string rstStr = "0#GGGGGG_1#GGGGGG_2#GGGGGG_3#GGGGGG_4#GGGGGG";
            string hc0 = GetFileHexCode(picName);
            //jpg、bmp、gif、png文件
            if (hc0.IndexOf("FFD8") == 0 || hc0.IndexOf("424D") == 0 || hc0.IndexOf("4749") == 0 || hc0.IndexOf("8950") == 0)
            {
                Bitmap bmp = FileToBitmap(picName);
                if (bmp == null) return rstStr;
                int width = bmp.Size.Width;
                int height = bmp.Size.Height;
                Color pc = bmp.GetPixel(width / 2, height / 2);
                rstStr = "0" + ColorTranslator.ToHtml(pc);
                pc = bmp.GetPixel(width - 1, 0);
                rstStr = rstStr + "_1" + ColorTranslator.ToHtml(pc);
                pc = bmp.GetPixel(0, 0);
                rstStr = rstStr + "_2" + ColorTranslator.ToHtml(pc);
                pc = bmp.GetPixel(0, height - 1);
                rstStr = rstStr + "_3" + ColorTranslator.ToHtml(pc);
                pc = bmp.GetPixel(width - 1, height - 1);
                rstStr = rstStr + "_4" + ColorTranslator.ToHtml(pc);
                bmp.Dispose();
            }
            return rstStr;
        }
        /// <summary>
        /// 返回指定点的颜色
        /// </summary>
        public Color GetPicPointColor(string picName, int startX, int startY)
        {
            // Color.FromArgb(1, 2, 3) comes back as a marker when the file is not a recognised
            // image, cannot be loaded, or the point lies at or beyond the right or bottom edge.
            Color rstColor = Color.FromArgb(1, 2, 3);

            string hc0 = GetFileHexCode(picName);
            //jpg、bmp、gif、png文件
            if (hc0.IndexOf("FFD8") == 0 || hc0.IndexOf("424D") == 0 || hc0.IndexOf("4749") == 0 || hc0.IndexOf("8950") == 0)
            {
                Bitmap bmp = FileToBitmap(picName);
                if (bmp == null) return rstColor;
                int width = bmp.Size.Width;
                int height = bmp.Size.Height;
                if ((startX < width) && (startY < height)) rstColor = bmp.GetPixel(startX, startY);
                bmp.Dispose();
            }
            return rstColor;
        }

        /// <summary>
        /// 取文件大小
        /// </summary>
        public string GetFileSize(string path)
        {
            // Returns the length in bytes as text, or "0" for a missing file. GetFilenSize below
            // returns the same number as a long.
            if (!File.Exists(path))
            {
                return "0";
            }
            FileInfo fi = new FileInfo(path);
            return fi.Length.ToString();
        }

        /// <summary>
        /// 取文件大小
        /// </summary>
        public long GetFilenSize(string path)
        {
            if (!File.Exists(path))
            {
                return 0;
            }
            FileInfo fi = new FileInfo(path);
            return fi.Length;
        }

        /// <summary>
        ///  取得某文件的分辨率
        /// </summary>
        /// <param name="FileName">文件全路径</param>
        /// <returns>存在文件的返回分辨率，不存在的文件或内部错误返回 0 </returns>
        public float getImgResolution(string FileName)
        {
            // Returns HorizontalResolution, the horizontal dots per inch recorded in the image, or
            // 0 when the file is missing or is not an image. Image.FromFile keeps the file locked
            // until Dispose, which runs right after the read.
            float sw = 0.0f;
            try
            {
                System.Drawing.Image image = System.Drawing.Image.FromFile(FileName);
                sw = image.HorizontalResolution;
                image.Dispose();
            }
            catch
            { }
            return sw;
        }


        /// <summary>
        ///  获取文件的MD5值
        /// </summary> 
        /// <param name="fileName0">文件绝对路径</param>
        /// <returns>MD5值</returns>
        public static string GetMD5FromFile(string fileName0)
        {
            // A missing file returns a fixed error string in place of a digest, so callers must
            // compare against it rather than wait for an exception.
            if (!File.Exists(fileName0)) return "ERRORNOFILERD863951666TL89945166";
            // Progress and errors are appended to uplog5.rar beside the executable through
            // WriteLog, tagged FIN, VAL or VAX.
            string logFileName1 = Application.StartupPath + "\\uplog5.rar";
            try
            {
                //拷文件到临时目录处理，否则磁盘如错误无法处理
                string tmp_fileName1 = Application.StartupPath + "\\tmp\\" + StringOper.InitRandNum(8) + ".tmp";
                File.Copy(fileName0, tmp_fileName1, true);
                WriteLog(logFileName1, "FIN", StringOper.GetLeftStr(StringOper.GetRightStr(fileName0, 10), "."), "", "");


                FileStream file = new FileStream(tmp_fileName1, FileMode.Open);

                MD5 md5 = new MD5CryptoServiceProvider();
                // MD5 yields 16 bytes, printed as 32 upper-case hex digits. The VAL log entry
                // keeps only six of them, starting at index 5.
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("X2"));
                }
                File.Delete(tmp_fileName1);
                WriteLog(logFileName1, "VAL", sb.ToString().Substring(5, 6), "", "");
                return sb.ToString();
            }
            catch (Exception ex)
            {
                WriteLog(logFileName1, "VAX" + fileName0, ex.Message, "", "");
                return "ERROR6LANZXRD863170666TL89945166";
            }
        }
        /// <summary>
        /// A missing file reports a time 365 days back, so age checks treat it as old;
        /// getFileModiSpanTime then gives about 31,536,000 seconds, or 365 days.
        /// </summary>
        public DateTime getFileModiTime(string file)
        {
            if (!File.Exists(file))
            {
                return DateTime.Now.AddDays(-365);
            }
            FileInfo fi = new FileInfo(file);
            return fi.LastWriteTime;
        }

        /// <summary>
        /// A secorday of 0 gives whole seconds since the last write, and any other value gives
        /// whole days. The casts truncate, so 1.9 days gives 1.
        /// </summary>
        public int getFileModiSpanTime(string file, int secorday = 0)
        {
            DateTime modiTime = getFileModiTime(file);
            TimeSpan ts = DateTime.Now.Subtract(modiTime);
            if (secorday == 0)
            {
                return (int)ts.TotalSeconds;
            }
            else
            {
                return (int)ts.TotalDays;
            }
        }
        /// <summary>
        /// 通过图片文件生成Bitmap对象
        /// </summary>
        /// <param name="fileName">图片文件路径</param>
        /// <returns>返回Bitmap对象，失败则返回Null</returns>
        public Bitmap FileToBitmap(string fileName)
        {
            // Reads the file fully into memory and closes it before decoding, so the file stays
            // unlocked while the Bitmap lives. A Bitmap built on a stream needs that stream for
            // its whole lifetime, so a copy is made with new Bitmap(bmp) and the stream-backed one
            // is disposed. Returns null for a missing file or for data GDI+ rejects. The caller
            // owns the result and must dispose it.
            if (!File.Exists(fileName))
            {
                return null;
            }
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            Byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);
            fs.Close();
            Stream ms = new MemoryStream(bytes);
            try
            {
                using (Bitmap bmp = new Bitmap(ms))
                {
                    return new Bitmap(bmp);
                }
            }
            catch (ArgumentNullException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
            finally
            {
                //关闭文件操作流
                ms.Close();
            }
        }


        /// <summary>
        /// 读取二进制文件
        /// </summary>
        /// <returns></returns>
        public byte[] File2Bytes(string fileName)
        {
            // A missing file gives an empty array. Otherwise the buffer is sized from the stream
            // length and filled by a single Read.
            if (!File.Exists(fileName))
            {
                return new byte[0];
            }
            FileStream fsRead = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            byte[] fsByteLen = new byte[fsRead.Length];
            fsRead.Read(fsByteLen, 0, System.Convert.ToInt32(fsRead.Length));
            fsRead.Close();
            return fsByteLen;
        }
        /// <summary>
        /// 把二进制保存到文件
        /// </summary>
        /// <returns></returns>
        public int Bytes2File(string fileName, byte[] fileBytes)
        {
            // Returns -1 for an empty array, -2 when opening or writing fails and 0 on success.
            // FileMode.Create replaces any existing file.
            if (fileBytes.Length == 0)
            {
                return -1;
            }
            try
            {
                FileStream fsWrite = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                fsWrite.Write(fileBytes, 0, fileBytes.Length);
                fsWrite.Close();
            }
            catch (Exception)
            {
                return -2;
            }
            return 0;
        }
        /// <summary>
        /// 检查某应用程序是否运行，有则退出
        /// </summary>
        /// <param name="appName"></param>
        public static void CloseRunApp(string appName)
        {
            // Compares the whole process name, which has no .exe suffix, ignoring case, and kills
            // every match. Names under two characters after trimming are ignored, so a blank or
            // one-letter name kills nothing. One try wraps the loop, so an exception from Kill,
            // such as access denied, stops the remaining checks.
            if (appName == null) return;
            string appName1 = appName.Trim().ToUpper();
            if (appName1.Length < 2) return;
            try
            {
                Process[] ps1 = Process.GetProcesses();
                foreach (Process p in ps1)
                {
                    if (p.ProcessName.ToUpper() == appName1)
                    {
                        p.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 检查某应用程序是否运行，有则返回true
        /// </summary>
        /// <param name="appName"></param>
        public static bool FindRunApp(string appName)
        {
            // Uses the same match rule as CloseRunApp. Returns true at the first match, and false
            // when nothing matches or listing the processes fails.
            if (appName == null) return false;
            string appName1 = appName.Trim().ToUpper();
            if (appName1.Length < 2) return false;
            try
            {
                Process[] ps1 = Process.GetProcesses();
                foreach (Process p in ps1)
                {
                    if (p.ProcessName.ToUpper() == appName1)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// 关闭office等进程，否则运行会出错
        /// </summary>
        public void CloseExeForPing()
        {
            // CloseRunApp upper-cases each name, so the mixed-case entries here match too. Every
            // running instance of each listed program is killed without a chance to save its work.
            CloseRunApp("POWERPNT");  ///office ppt
            CloseRunApp("EXCEL");   ///office xls
            CloseRunApp("WINWORD");  ///office doc
            CloseRunApp("WPS"); ///wps doc
            CloseRunApp("ET"); ///wps xls
            CloseRunApp("wpp"); ///wps ppt
            CloseRunApp("WPSCENTER"); ///WPS自带静默更新的
            CloseRunApp("Photoshop");
            CloseRunApp("Flash"); ///flash 插件
            CloseRunApp("PYTHON");
            CloseRunApp("PYTHONW");
            CloseRunApp("VCExpress");
            CloseRunApp("JAVA");
            CloseRunApp("MSACCESS"); ///vba 宏 插件
        }

        /// <summary>
        /// Does nothing when no window matches. Otherwise the window found by FindWindow gets the
        /// message through SendMessage, which waits until that window has handled it.
        /// </summary>
        public static void CloseWindow(string title)
        {
            try
            {
                IntPtr intPtr = FindWindow(title);
                if (intPtr != IntPtr.Zero)
                {
                    SendMessage(intPtr, 0x0010, 0, 0);  //指定关闭句柄指定的窗口  
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Matches a substring of the main window title, ignoring case, in process enumeration
        /// order, and returns that process's MainWindowHandle. A blank title matches the first
        /// process listed, whose handle may be IntPtr.Zero. No match, or an error, gives
        /// IntPtr.Zero.
        /// </summary>
        public static IntPtr FindWindow(string title0)
        {
            Process[] ps;
            string title;
            try
            {
                ps = Process.GetProcesses();
                title = title0.Trim().ToUpper();
                foreach (Process p in ps)
                {
                    if (p.MainWindowTitle.ToUpper().IndexOf(title) < 0)
                    {
                        continue;
                    }
                    return p.MainWindowHandle;//查找windows控制体进程句柄
                }
            }
            catch { }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 解压指定的压缩文件到特定目录
        /// </summary>
        /// <param name="zipFilePath">压缩文件路径</param>
        /// <param name="savePath">解压后文件存放路径</param>
        public void UnZipFile(string zipFilePath, string savePath)
        {
            try
            {
                // Entry names are read as GBK, and entries whose target would land outside
                // savePath are skipped by IsEntryInsideFolder. Any exception while opening or
                // extracting ends this pass and hands the whole archive to UnZipBakFile. Entries
                // extracted before the failure stay in savePath.
                using (ZipFile zip = new ZipFile(zipFilePath, Encoding.GetEncoding("GBK")))
                {
                    foreach (ZipEntry entry in zip)
                    {
                        if (!IsEntryInsideFolder(savePath, entry.FileName)) continue;
                        entry.Extract(savePath);
                    }
                }
            }
            catch
            {
                UnZipBakFile(zipFilePath, savePath);
            }
        }

        /// <summary>
        /// Resolves both paths with GetFullPath, so . and .. segments and rooted entry names are
        /// taken into account, then requires the target to start with the root plus a separator,
        /// ignoring case. With root d:\out, entry a/b.txt gives d:\out\a\b.txt and passes; ../x.txt
        /// gives d:\x.txt and fails; an absolute c:\x makes Path.Combine drop the root, so it fails
        /// too. An empty baseDir means the current folder.
        /// </summary>
        private static bool IsEntryInsideFolder(string baseDir, string entryName)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(Path.Combine(root, (entryName ?? "").Replace('/', Path.DirectorySeparatorChar)));
            // An entry such as sub/.. resolves to d:\out without a trailing separator and would
            // miss the prefix test. This case lets the root folder itself through.
            if (!target.EndsWith(Path.DirectorySeparatorChar.ToString()) && string.Equals(target + Path.DirectorySeparatorChar, root, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fallback for UnZipFile. It extracts into a new sibling folder and then merges that
        /// folder into savePath.
        /// </summary>
        private void UnZipBakFile(string zipFilePath, string savePath)
        {
            // The folder name is savePath plus _bak and the time to the second, so each call gets
            // a fresh folder; DeleteFile clears one left over from the same second.
            string ndt = DateTime.Now.ToString("yyyyMMddHHmmss");
            string bakPath = savePath + "_bak" + ndt;
            DeleteFile(bakPath);
            try
            {
                using (ZipFile zip = new ZipFile(zipFilePath, Encoding.GetEncoding("GBK")))
                {
                    foreach (ZipEntry entry in zip)
                    {
                        // Applies the same GBK names and the same outside-folder check as
                        // UnZipFile, but against the backup folder.
                        if (!IsEntryInsideFolder(bakPath, entry.FileName)) continue;
                        entry.Extract(bakPath);
                    }
                }
                // CopyFolder merges the backup into savePath file by file with overwrite and skips
                // files it cannot copy. The _bak folder is left in place, and any error here is
                // swallowed.
                CopyFolder(bakPath, savePath);
            }
            catch
            { }
        }

        /// <summary>
        /// 新增新压缩文件
        /// </summary>
        /// <param name="Path">被压缩的文件/文件夹路径</param>
        /// <param name="GzipFileName">生成压缩文件的目录</param>
        /// <param name="Password">生成压缩文件的密码</param>
        public static void ZipPath(string Path, string GzipFileName, string Password = "")
        {
            // An empty Password sets no password. A single file is added at the archive root; if
            // Path is neither a file nor a folder, Save runs with no entries added.
            using (ZipFile zip = new ZipFile(GzipFileName, Encoding.Default))
            {
                if (Password != "") { zip.Password = Password; }//设置密码
                if (File.Exists(Path))
                {
                    zip.AddFile(Path, "");  //添加文件
                }
                else if (Directory.Exists(Path))
                {
                    zip.AddDirectory(Path);//添加文件夹
                }
                zip.Save();
            }
        }

        /// <summary>
        /// office 2007＋关系文件路径
        /// </summary>
        public static string GetRelsFile(string sourceFile0)
        {
            // Maps a part path to its relationships file: d:/a/word/document.xml becomes
            // d:\a\word\_rels\document.xml.rels.
            string sourceFile = sourceFile0.Replace("/", "\\");
            sourceFile = sourceFile.Replace("\\\\", "\\");
            sourceFile = sourceFile.Replace("\\\\", "\\");

            string dirName = Path.GetDirectoryName(sourceFile);
            string dirName1 = Path.GetFileName(sourceFile);
            string relsFile = dirName + "\\_rels\\" + dirName1 + ".rels";
            return relsFile;
        }

        /// <summary>
        /// office 2007＋关系文件target对应的路径
        /// </summary>
        /// <param name="resFile">原文件</param>
        /// <param name="target0">关系文件中的target文本</param>
        /// <returns></returns>
        public static string GetTargetFile(string resFile, string target0)
        {
            if (target0.IndexOf("file:///") == 0)
            {
                return target0.Replace("file:///", "");
            }
            string resFile1 = resFile.Replace("/", "\\");
            string target1 = target0.Replace("/", "\\");
            if (target1.Length < 5) return "0";
            // For c:\x\xl\worksheets\_rels\sheet1.xml.rels the base becomes c:\x\xl\worksheets,
            // and a ..\ target then moves it to c:\x\xl.
            string resPath = Path.GetDirectoryName(resFile1);   ///c:\ab\cd\ef\xlds\sheet1.xml.rels既fefile1                                                            
            if (resPath.LastIndexOf("\\") > 0)
            {
                resPath = resPath.Substring(0, resPath.LastIndexOf("\\"));
            }
            else
            {
                return "1";
            }
            // This check is repeated once below, so at most two ..\ levels are resolved; a third
            // stays inside target1 as written.
            if (target1.Substring(0, 3) == "..\\")
            {
                target1 = StringOper.GetRightStr(target1, "..\\");
                if (resPath.LastIndexOf("\\") > 0)
                {
                    resPath = resPath.Substring(0, resPath.LastIndexOf("\\"));
                }
                else
                {
                    return "2";
                }
            }
            if (target1.Substring(0, 3) == "..\\")
            {
                target1 = StringOper.GetRightStr(target1, "..\\");
                if (resPath.LastIndexOf("\\") > 0)
                {
                    resPath = resPath.Substring(0, resPath.LastIndexOf("\\"));
                }
                else
                {
                    return "3";
                }
            }
            string str = resPath + "\\" + target1;
            return str;
        }


        /// <summary>
        /// Starts at -1. CopyFileFromUri or GetTxtFromUri set it to 0 after a failed request, and
        /// while it is 0, DownloadFile, CopyFileFromUri and GetTxtFromUri return at once and
        /// WriteLog sends no error reports. Nothing here sets it to any other value; the setter is
        /// public.
        /// </summary>
        public static int isRemote { get; set; } = -1;

        public int DownloadFile(string URL, string filename, ProgressBar prog)
        {
            // Returns 0 while remote access is off. A local copy larger than 20480 bytes and
            // written less than 12000 seconds (200 minutes) ago counts as fresh, so 1 is returned
            // and nothing is fetched.
            if (isRemote == 0) return 0;
            HttpWebResponse myrp = null;
            Stream so = null;
            try
            {
                if (GetFilenSize(filename) > 20480 && getFileModiSpanTime(filename, 0) < 12000)
                {
                    return 1;
                }

                HttpWebRequest Myrq = (HttpWebRequest)HttpWebRequest.Create(URL);
                myrp = (HttpWebResponse)Myrq.GetResponse();
                long totalBytes = myrp.ContentLength;
                // A server that gives no length (-1) leaves the bar as it is.
                if (totalBytes < 0) prog = null;
                if (prog != null)
                {
                    // Maximum is the Content-Length cast to int, and Value tracks the bytes
                    // written, so the bar reaches Maximum when the body is complete.
                    prog.Maximum = (int)totalBytes;
                }

                Stream st = myrp.GetResponseStream();
                // FileMode.Create truncates any old copy before the first byte arrives.
                so = new FileStream(filename, FileMode.Create);
                long totalDownloadedByte = 0;
                byte[] by = new byte[1024];
                // Copies in 1024-byte chunks until Read returns 0 at the end of the body.
                int osize = st.Read(by, 0, by.Length);
                while (osize > 0)
                {
                    totalDownloadedByte = osize + totalDownloadedByte;
                    // DoEvents lets the form repaint and take input between chunks, which also
                    // lets other UI handlers run in the middle of the download.
                    Application.DoEvents();
                    so.Write(by, 0, osize);
                    if (prog != null)
                    {
                        prog.Value = (int)totalDownloadedByte;
                    }
                    osize = st.Read(by, 0, by.Length);
                }
                so.Close();
                st.Close();
                // Both success and failure append to downfile.log, a relative path resolved
                // against the current directory.
                FileSystemOperation.WriteLog("downfile.log", URL, filename, "", "");

            }
            catch (Exception ex)
            {
                // Data already written stays in filename. Any error returns 0, including an
                // exception from setting the bar's Value.
                if (so != null) so.Close();
                if (myrp != null) myrp.Close();
                FileSystemOperation.WriteLog("downfile.log", URL, ex.Message, "", "");
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// 从远程下载文件，目前仅支持txtdata类型
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="desPath"></param>
        public static void CopyFileFromUri(string uri, string desPath, string enCoding = "GB2312")
        {
            // Fetches the whole body, decoded with enCoding, and writes it only when the marker
            // text occurs, ignoring case, starting within the first six characters: at index 3 it
            // is accepted, at index 6 it is not. A failed request sets isRemote to 0 and replaces
            // the body with the exception message.
            string htmlStr = "NoData";
            if (isRemote == 0) return;
            try
            {
                Encoding encoder = Str2Encoding(enCoding);
                HttpWebRequest hWebRequest = (HttpWebRequest)WebRequest.Create(uri);
                Stream hStream = hWebRequest.GetResponse().GetResponseStream();
                using (StreamReader sReader = new StreamReader(hStream, encoder))
                {
                    htmlStr = sReader.ReadToEnd();
                }

            }
            catch (Exception ex)
            {
                htmlStr = ex.Message;
                isRemote = 0;
            }
            if (htmlStr.ToLower().IndexOf("sydalin") >= 0 && htmlStr.ToLower().IndexOf("sydalin") <= 5)
            {
                // Both ◎ and | become CRLF line breaks, turning a one-line response into a
                // multi-line text file that ReadMultiFileToList can read line by line.
                htmlStr = htmlStr.Replace("◎", "\r\n");
                htmlStr = htmlStr.Replace("|", "\r\n");
                try
                {
                    WriteFile(desPath, htmlStr, enCoding);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 读取远程URL页面，转为字符串
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="enCoding"></param>
        /// <returns></returns>
        public static string GetTxtFromUri(string uri, string enCoding = "GB2312")
        {
            // Returns the trimmed body, NoData when remote access is off, or the exception message
            // after a failure, which also sets isRemote to 0. Callers receive all three as plain
            // strings.
            string htmlStr = "NoData";
            if (isRemote == 0) return htmlStr;
            try
            {
                Encoding encoder = Str2Encoding(enCoding);
                HttpWebRequest hWebRequest = (HttpWebRequest)WebRequest.Create(uri);
                Stream hStream = hWebRequest.GetResponse().GetResponseStream();
                using (StreamReader sReader = new StreamReader(hStream, encoder))
                {
                    htmlStr = sReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                htmlStr = ex.Message;
                isRemote = 0;
            }
            return htmlStr.Trim();
        }

        /// <summary>
        /// Opens its own read stream, so the file must not be held exclusively by another handle.
        /// </summary>
        public static Encoding GetFileType(string FILE_NAME)
        {
            FileStream fs = new FileStream(FILE_NAME, FileMode.Open, FileAccess.Read);
            Encoding ret = GetFileType(fs);
            fs.Close();
            return ret;
        }

        ///<summary>  
        ///判断文本文件BOM  
        ///</summary>  
        public static Encoding GetFileType(FileStream fs)
        {

            // Reads the rest of the stream and checks in order: valid UTF-8 or an EF BB BF BOM
            // gives UTF8, FE FF 00 gives BigEndianUnicode, FF FE 41 gives Unicode, and anything
            // else gives Encoding.Default. Plain ASCII and empty files pass the UTF-8 test and are
            // reported as UTF8. Closing the reader also closes fs.
            Encoding reVal = Encoding.Default;
            System.IO.BinaryReader r = new System.IO.BinaryReader(fs, Encoding.Default);
            int i;
            int.TryParse(fs.Length.ToString(), out i);
            byte[] ss = r.ReadBytes(i);
            if (IsUTF8Bytes(ss) || (ss[0] == 0xEF && ss[1] == 0xBB && ss[2] == 0xBF))
            {
                reVal = Encoding.UTF8;
            }
            else if (ss[0] == 0xFE && ss[1] == 0xFF && ss[2] == 0x00)
            {
                reVal = Encoding.BigEndianUnicode;
            }
            else if (ss[0] == 0xFF && ss[1] == 0xFE && ss[2] == 0x41)
            {
                reVal = Encoding.Unicode;
            }
            r.Close();
            return reVal;
        }
        /// <summary>
        /// 判断是否是不带 BOM 的 UTF8 格式
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsUTF8Bytes(byte[] data)
        {
            // charByteCounter holds how many bytes the current character still needs, counting the
            // current one; a value of 1 means the next byte must start a new character.
            int charByteCounter = 1;　 //计算当前正分析的字符应还有的字节数
            byte curByte; //当前分析的字节.
            for (int i = 0; i < data.Length; i++)
            {
                curByte = data[i];
                if (charByteCounter == 1)
                {
                    if (curByte >= 0x80)
                    {
                        //判断当前 
                        while (((curByte <<= 1) & 0x80) != 0)
                        {
                            charByteCounter++;
                        }
                        //标记位首位若为非0 则至少以2个1开始 如:110XXXXX...........1111110X　 
                        if (charByteCounter == 1 || charByteCounter > 6)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    //若是UTF-8 此时第一位必须为1
                    if ((curByte & 0xC0) != 0x80)
                    {
                        return false;
                    }
                    charByteCounter--;
                }
            }
            return true;
        }

        /// <summary>
        /// .htm转.xml
        /// </summary>
        /// <param name="htmFile"></param>
        /// <param name="xmlFile"></param>
        public static void Htm2XmlFile(string htmFile, string xmlFile)
        {
            // The whole file becomes one string with no line breaks and is lower-cased, so tag
            // names and text content are all in lower case. A leading doctype is cut off by
            // StringOper.GetRightStr at the > character.
            string str = ReadMultiFileToStr(htmFile, "GB2312", "").ToLower();   //读取文件为一行
            if (str.IndexOf("<!doctype") == 0)
            {
                str = StringOper.GetRightStr(str, ">");                         //去掉doctype
            }
            // The replace affects every occurrence of xmlns, whether in attributes or in text.
            str = str.Replace("xmlns", "zxns");                                 //XML里无法含有xmlns的
            // Convert returns only the children of the parsed root, which may be several sibling
            // elements such as head and body, so a zxrdxml root is added to form a single
            // document. The file is saved as UTF-8 with a BOM.
            WriteFile(xmlFile, "<?xml version='1.0' encoding='utf-8' ?>\r\n<zxrdxml>\r\n" + Convert(str) + "\r\n</zxrdxml>", "utf-8");

        }
        /// <summary>  
        /// Convert some html content to xhtml  
        /// </summary>  
        /// <returns>The xhtml content</returns>  
        public static string Convert(string html)
        {
            // Blank input gives an empty string. SgmlReader parses the text with the HTML doctype
            // into an XmlDocument, then WriteContentTo writes the root's child nodes, without the
            // root tag, as indented XML text. A result with no root element also gives an empty
            // string.
            if (string.IsNullOrEmpty(html.Trim()))
            {
                return string.Empty;
            }
            using (SgmlReader sgmlReader = new SgmlReader())
            {
                sgmlReader.DocType = "HTML";
                sgmlReader.InputStream = new StringReader(html);
                using (StringWriter stringWriter = new StringWriter())
                {
                    using (XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter))
                    {
                        sgmlReader.WhitespaceHandling = WhitespaceHandling.None;
                        xmlWriter.Formatting = System.Xml.Formatting.Indented;
                        XmlDocument document = new XmlDocument();
                        document.Load(sgmlReader);
                        if (document.DocumentElement != null)
                        {
                            document.DocumentElement.WriteContentTo(xmlWriter);
                            xmlWriter.Close();
                            string result = stringWriter.ToString();
                            return result;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }
            }

        }


        /// <summary>
        /// 判断文件是否被打开
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsFileInUse(string fileName)
        {
            // Tries an exclusive read open. Success means no other handle is open and gives false;
            // any failure, including access denied, counts as in use and gives true. A missing
            // file gives false.
            bool inUse = true;
            if (File.Exists(fileName))
            {
                FileStream fs = null;
                try
                {
                    fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                    inUse = false;
                }
                catch
                { //文件正在被其他应用程序使用
                }
                finally
                {
                    if (fs != null)
                    {
                        //文件关闭时
                        fs.Close();
                    }
                }
                return inUse;
            }
            else
            { //文件不存在 
                return false;
            }
        }

        /// <summary>
        /// 写文本日志文件  
        /// </summary>
        /// <param name="file"></param>
        /// <param name="lbl">标记字符</param>
        /// <param name="log"></param>
        public static void WriteLog(string file, string lbl, string log, string khh = "", string km = "")
        {
            // Appends one line made of the local time, lbl and log joined by underscores. A null
            // khh or km becomes NONE for the remote report.
            try
            {
                if (khh == null) khh = "NONE";
                if (km == null) km = "NONE";
                FileStream mFileStream = new FileStream(file, FileMode.Append);
                StreamWriter mStreamWriter = new StreamWriter(mFileStream);
                mStreamWriter.WriteLine(DateTime.Now.ToString() + "_" + lbl + "_" + log);
                mStreamWriter.Close();
                mFileStream.Close();
                if (File.Exists(file))
                {
                    //根据需要，调整日志文件大小，否则运行时间过久，会导致占用空间过大
                    long dateFileLen = new System.IO.FileInfo(file).Length;
                    // Once the file passes 10000 bytes it is emptied through WriteFile, and the
                    // line just written is cleared along with the earlier entries.
                    if (dateFileLen > 10000)        ///10000
                    {
                        //文件清空
                        WriteFile(file, "", "GB2312");
                    }
                }

                // Reports only when the path contains errlog.txt after its first character, so a
                // bare errlog.txt with no folder is never sent. The report is a URL-encoded GET
                // through GetTxtFromUri, whose failure sets isRemote to 0 and stops later reports.
                if (file.IndexOf("errlog.txt") > 0 && isRemote != 0)            //错误日志由远程站点直接统计
                {
                    string httpUrl = "http://www.reports.example/Submit/errlog?lbl=" + WebUtility.UrlEncode(lbl) + "&log=" + WebUtility.UrlEncode(log) + "&fulkhh=" + WebUtility.UrlEncode(khh) + "&kmdm=" + WebUtility.UrlEncode(km);
                    GetTxtFromUri(httpUrl);
                }

            }
            catch { }
        }

    }
}
