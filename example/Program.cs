using System;
using System.Collections.Generic;
using System.IO;
using Common;

namespace ExcelLines
{
    /// <summary>
    /// Prints the lines of a workbook's first sheet, the column names first.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ExcelLines.exe <workbook.xls|workbook.xlsx>");
                return 2;
            }
            // A full path, so the reader unzips beside the workbook.
            string file = Path.GetFullPath(args[0]);
            List<string> lines = File.Exists(file) ? new ExcelUtility().ExcelToStrList(file) : null;
            if (lines == null)
            {
                Console.Error.WriteLine("cannot read " + args[0]);
                return 1;
            }
            foreach (string line in lines) Console.WriteLine(line);
            return 0;
        }
    }
}
