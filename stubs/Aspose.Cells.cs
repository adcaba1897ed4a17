// Stand-in for Aspose.Cells, which no registry here serves: only the members that src/Program.cs calls.
// EPPlus 4.5.3.3 opens and saves xlsx (passwords, protection); LibreOffice (see Office.cs) turns other
// formats (xls, ods, csv) into xlsx and workbooks into PDF.
using System.IO;
using OfficeOpenXml;

namespace Aspose.Cells
{
    public class License : StandInLicense
    {
    }

    public enum SaveFormat
    {
        Pdf
    }

    public class WorkbookSettings
    {
        /// <summary>When set, the saved workbook needs this password to open.</summary>
        public string Password { get; set; }
    }

    public class Workbook
    {
        private readonly string path;
        private ExcelPackage package;

        public Workbook(string path)
        {
            this.path = path;
        }

        public WorkbookSettings Settings { get; } = new WorkbookSettings();

        // The file is read when first needed, so that a password-protected one can be opened by Unprotect.
        private ExcelPackage Package => package ??= Open(null);

        private ExcelPackage Open(string password)
        {
            string extension = Path.GetExtension(path).ToLower();
            byte[] data = File.ReadAllBytes(path);
            MemoryStream xlsx = new MemoryStream(extension == ".xlsx" ? data : Office.ToBytes(data, extension, "xlsx"));
            return password == null ? new ExcelPackage(xlsx) : new ExcelPackage(xlsx, password);
        }

        /// <summary>Opens the file with the password (a wrong one fails) and lifts the workbook's protection.</summary>
        public void Unprotect(string password)
        {
            package = Open(password);
            package.Encryption.IsEncrypted = false;
            package.Workbook.Protection.LockStructure = false;
            package.Workbook.Protection.LockWindows = false;
        }

        public void Save(string path)
        {
            if (Settings.Password == null)
            {
                Package.SaveAs(new FileInfo(path));
            }
            else
            {
                Package.SaveAs(new FileInfo(path), Settings.Password);
            }
        }

        public void Save(string path, SaveFormat format)
        {
            Office.Convert(Package.GetAsByteArray(), ".xlsx", "pdf", path);
        }
    }
}
