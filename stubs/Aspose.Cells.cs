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

    public class LoadOptions
    {
        /// <summary>The password that opens an encrypted workbook.</summary>
        public string Password { get; set; }
    }

    public class Workbook
    {
        private readonly ExcelPackage package;

        public Workbook(string path) : this(path, new LoadOptions())
        {
        }

        /// <summary>Opens the file; an encrypted one needs the right password, and keeps it in Settings.</summary>
        public Workbook(string path, LoadOptions options)
        {
            string extension = Path.GetExtension(path).ToLower();
            byte[] data = File.ReadAllBytes(path);
            if (extension != ".xlsx")
            {
                data = Office.ToBytes(data, extension, "xlsx");
            }
            MemoryStream xlsx = new MemoryStream(data);
            // An xlsx that is not encrypted is a zip file, which starts with "PK"; its password is not needed.
            bool encrypted = data.Length > 0 && data[0] != 'P';
            package = encrypted && options.Password != null ? new ExcelPackage(xlsx, options.Password) : new ExcelPackage(xlsx);
            Settings.Password = encrypted ? options.Password : null;
        }

        public WorkbookSettings Settings { get; } = new WorkbookSettings();

        /// <summary>Lifts the workbook's structure and window protection.</summary>
        public void Unprotect(string password)
        {
            package.Workbook.Protection.LockStructure = false;
            package.Workbook.Protection.LockWindows = false;
        }

        public void Save(string path)
        {
            if (Settings.Password == null)
            {
                package.Encryption.IsEncrypted = false;
                package.SaveAs(new FileInfo(path));
            }
            else
            {
                package.SaveAs(new FileInfo(path), Settings.Password);
            }
        }

        public void Save(string path, SaveFormat format)
        {
            Office.Convert(package.GetAsByteArray(), ".xlsx", "pdf", path);
        }
    }
}
