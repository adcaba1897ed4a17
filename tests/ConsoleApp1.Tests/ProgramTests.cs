using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.XWPF.UserModel;
using OfficeOpenXml;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Annotations;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using PigDocument = UglyToad.PdfPig.PdfDocument;

namespace ConsoleApp1.Tests
{
    // Every test runs Program.Main with a user's arguments on files made here. Main sets the static
    // login state, so the tests stay in this one class and run one at a time.
    public class ProgramTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory("converter-tests").FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string P(string name) => Path.Combine(dir, name);

        private static string Run(params string[] args) => RunMain(args, false);

        /// <summary>Runs a command that must fail, and returns what it printed first.</summary>
        private static string Fails(params string[] args) => RunMain(args, true);

        private static string RunMain(string[] args, bool fails)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
                Exception error = Record.Exception(() => main.Invoke(null, new object[] { args }));
                if (error != null && !fails)
                {
                    throw error.InnerException;
                }
                Assert.Equal(fails, error != null);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>A PDF whose pages read "TAG page N" and "line two"; its last page holds the JPEG, if any.</summary>
        private string Pdf(string name, int pages, string tag = "Alpha", byte[] jpeg = null, double width = 595, double height = 842)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            for (int i = 1; i <= pages; i++)
            {
                var page = builder.AddPage(width, height);
                page.AddText(tag + " page " + i, 12, new PdfPoint(10, height - 20), font);
                page.AddText("line two", 12, new PdfPoint(10, height - 40), font);
                if (jpeg != null && i == pages)
                {
                    page.AddJpeg(jpeg, new UglyToad.PdfPig.Core.PdfRectangle(0, 0, width, height / 2));
                }
            }
            File.WriteAllBytes(P(name), builder.Build());
            return P(name);
        }

        private static byte[] Jpeg(int width, int height)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                Random random = new Random(1);
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y += 7)
                    {
                        bitmap.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                    }
                }
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>A docx of that many sections (section breaks), reading "Section N text"; section 1 is bold.</summary>
        private string Docx(string name, int sections)
        {
            XWPFDocument doc = new XWPFDocument();
            for (int s = 1; s <= sections; s++)
            {
                XWPFRun run = doc.CreateParagraph().CreateRun();
                run.SetText("Section " + s + " text");
                run.IsBold = s == 1;
                if (s < sections)
                {
                    doc.CreateParagraph().GetCTP().AddNewPPr().sectPr = new CT_SectPr();
                }
            }
            using (FileStream file = File.Create(P(name)))
            {
                doc.Write(file);
            }
            return P(name);
        }

        private string Xlsx(string name)
        {
            using (ExcelPackage package = new ExcelPackage())
            {
                package.Workbook.Worksheets.Add("One").Cells[1, 1].Value = "Apple";
                package.Workbook.Worksheets.Add("Two").Cells[2, 2].Value = "Banana";
                package.SaveAs(new FileInfo(P(name)));
            }
            return P(name);
        }

        /// <summary>The first three words of each page: "Alpha page 4".</summary>
        private static string[] Titles(string pdf)
        {
            using (PigDocument document = PigDocument.Open(pdf))
            {
                return document.GetPages().Select(page => string.Join(" ", page.GetWords().Take(3))).ToArray();
            }
        }

        /// <summary>A PDF's text, or all the entries of a zip file (docx, pptx, epub) as text.</summary>
        private static string Text(string path)
        {
            if (path.EndsWith(".pdf"))
            {
                using (PigDocument document = PigDocument.Open(path))
                {
                    return string.Join("\n", document.GetPages().Select(page => page.Text));
                }
            }
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                return string.Concat(zip.Entries.Select(entry => new StreamReader(entry.Open()).ReadToEnd()));
            }
        }

        private static bool ReadOnlyProtected(string docx)
        {
            using (FileStream file = File.OpenRead(docx))
            {
                return new XWPFDocument(file).IsEnforcedReadonlyProtection();
            }
        }

        [Fact]
        public void MainReportsAMissingInputAndAnUnknownOrder()
        {
            Assert.Contains("error-文件不存在", Run("convert_txj", "true", P("none.pdf"), P("out/x.pdf")));
            Assert.Contains("该扩展不支持！", Run("unknown_txj", "true", Pdf("a.pdf", 1), P("out/x.pdf")));
        }

        [Fact]
        public void PdfPagesNumCountsEveryPageWhenNotLoggedIn()
        {
            Assert.Equal("5", Run("pdfPagesNum_txj", "false", Pdf("a.pdf", 5), P("out/n.txt")).Trim());
        }

        [Fact]
        public void ConvertToPdfTakesThePageListOnlyWhenLoggedIn()
        {
            string a = Pdf("a.pdf", 5);
            Run("convert_txj", "true", a, P("out/list.pdf"), "4,2");
            Assert.Equal(new[] { "Alpha page 4", "Alpha page 2" }, Titles(P("out/list.pdf")));
            Run("convert_txj", "false", a, P("out/guest.pdf"), "4,2");
            Assert.Equal(new[] { "Alpha page 1", "Alpha page 2" }, Titles(P("out/guest.pdf")));
            Run("convert_txj", "true", a, P("out/all.pdf"));
            Assert.Equal(5, Titles(P("out/all.pdf")).Length);
        }

        [Fact]
        public void SplitPdfWritesEachPageUnderItsNumber()
        {
            Run("splitPdf_txj", "true", Pdf("a.pdf", 3), P("out/x.pdf"));
            for (int i = 1; i <= 3; i++)
            {
                Assert.Equal(new[] { "Alpha page " + i }, Titles(P("out/" + i + ".pdf")));
            }
        }

        [Fact]
        public void SplitPdfPagesWritesTheListedPages()
        {
            Run("splitPdfPages_txj", "true", Pdf("a.pdf", 5), P("out/s.pdf"), "1,3");
            Assert.Equal(new[] { "Alpha page 1", "Alpha page 3" }, Titles(P("out/s.pdf")));
        }

        [Fact]
        public void ConcatPdfsAppendsTheListedFilesInOrder()
        {
            string others = Pdf("b.pdf", 2, "Bravo") + "," + Pdf("c.pdf", 1, "Charlie");
            Run("concatPdfs_txj", "true", Pdf("a.pdf", 1), P("out/c.pdf"), others);
            Assert.Equal(new[] { "Alpha page 1", "Bravo page 1", "Bravo page 2", "Charlie page 1" }, Titles(P("out/c.pdf")));
        }

        [Fact]
        public void EncryptPdfNeedsThePasswordAndDecryptPdfRemovesIt()
        {
            Run("encryptPdf_txj", "true", Pdf("a.pdf", 3), P("out/e.pdf"), "secret");
            Assert.Contains("/AESV2", File.ReadAllText(P("out/e.pdf"), Encoding.Latin1));
            Assert.ThrowsAny<Exception>(() => PigDocument.Open(P("out/e.pdf")).Dispose());
            Assert.Contains("password", Fails("decryptPdf_txj", "true", P("out/e.pdf"), P("out/w.pdf"), "wrong"));
            Run("decryptPdf_txj", "true", P("out/e.pdf"), P("out/d.pdf"), "secret");
            Assert.Equal(3, Titles(P("out/d.pdf")).Length);
        }

        [Fact]
        public void Image2PdfMakesOnePageOfTheImagesPixelSize()
        {
            using (Bitmap bitmap = new Bitmap(300, 200))
            {
                bitmap.Save(P("pic.png"), ImageFormat.Png);
            }
            Run("image2pdf_txj", "true", P("pic.png"), P("out/p.pdf"));
            using (PigDocument pdf = PigDocument.Open(P("out/p.pdf")))
            {
                var page = pdf.GetPage(1);
                Assert.Equal((1, 300.0, 200.0), (pdf.NumberOfPages, page.Width, page.Height));
                Assert.Single(page.GetImages());
            }
        }

        [Fact]
        public void Image2PdfDrawsAnSvgFile()
        {
            File.WriteAllText(P("d.svg"), "<svg xmlns='http://www.w3.org/2000/svg' width='200' height='100'><text x='10' y='50'>Hello SVG</text></svg>");
            Run("image2pdf_txj", "true", P("d.svg"), P("out/d.pdf"));
            Assert.Contains("Hello SVG", Text(P("out/d.pdf")));
        }

        [Fact]
        public void CompressPdfShrinksTheImageAndMakesMarksAndFieldsReadOnly()
        {
            using (PdfDocument doc = PdfReader.Open(Pdf("big.pdf", 1, jpeg: Jpeg(3000, 2000)), PdfDocumentOpenMode.Modify))
            {
                doc.Pages[0].Annotations.Add(new PdfTextAnnotation { Contents = "note" });
                PdfDictionary field = new PdfDictionary(doc);
                field.Elements["/Subtype"] = new PdfName("/Widget");
                field.Elements["/FT"] = new PdfName("/Tx");
                doc.Internals.AddObject(field);
                doc.Pages[0].Elements.GetArray("/Annots").Elements.Add(field.Reference);
                doc.Internals.Catalog.Elements["/AcroForm"] = new PdfDictionary(doc) { Elements = { ["/Fields"] = new PdfArray(doc, field.Reference) } };
                doc.Save(P("marked.pdf"));
            }
            Run("compressPdf_txj", "true", P("marked.pdf"), P("out/small.pdf"));
            Assert.True(new FileInfo(P("out/small.pdf")).Length < new FileInfo(P("marked.pdf")).Length / 4);
            Assert.Equal(new[] { "Alpha page 1" }, Titles(P("out/small.pdf")));
            using (PdfDocument small = PdfReader.Open(P("out/small.pdf"), PdfDocumentOpenMode.Import))
            {
                PdfAnnotations marks = small.Pages[0].Annotations;
                Assert.All(Enumerable.Range(0, marks.Count), i => Assert.True(marks[i].Flags.HasFlag(PdfAnnotationFlags.ReadOnly)));
                Assert.Equal(1, marks[1].Elements.GetInteger("/Ff") & 1);
            }
            using (PigDocument small = PigDocument.Open(P("out/small.pdf")))
            {
                Assert.True(small.GetPage(1).GetImages().Single().WidthInSamples < 3000);
            }
        }

        [Fact]
        public void ExtractPdfTextWritesTheSelectedPages()
        {
            string a = Pdf("a.pdf", 3);
            Run("extractPdfText_txj", "true", a, P("out/all.txt"));
            Assert.Equal("Alpha page 1\nline two\nAlpha page 2\nline two\nAlpha page 3\nline two", File.ReadAllText(P("out/all.txt")).ReplaceLineEndings("\n").Trim());
            Run("extractPdfText_txj", "true", a, P("out/two.txt"), "2");
            Assert.Equal("Alpha page 2\nline two", File.ReadAllText(P("out/two.txt")).ReplaceLineEndings("\n").Trim());
        }

        [Fact]
        public void ExtractPdfImagesWritesEachImageAsJpeg()
        {
            Run("extractPdfImages_txj", "true", Pdf("a.pdf", 2, jpeg: Jpeg(40, 30)), P("out/x"));
            Assert.Equal(new[] { P("out/2_1.jpg") }, Directory.GetFiles(P("out"), "*.jpg"));
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(P("out/2_1.jpg")))
            {
                Assert.Equal((ImageFormat.Jpeg, 40, 30), (image.RawFormat, image.Width, image.Height));
            }
        }

        [Fact]
        public void ConvertImagesRendersEachPageAt400Dpi()
        {
            string a = Pdf("a.pdf", 2, width: 144, height: 72);
            foreach (var (extension, format) in new[] { ("png", ImageFormat.Png), ("jpg", ImageFormat.Jpeg), ("bmp", ImageFormat.Bmp), ("gif", ImageFormat.Gif) })
            {
                Run("convertImages_txj", "true", a, P("out/x." + extension));
                for (int page = 1; page <= 2; page++)
                {
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(P("out/" + page + "." + extension)))
                    {
                        Assert.Equal((format, 800, 400), (image.RawFormat, image.Width, image.Height));
                    }
                }
            }
            // An OUTPUT with no folder part means the current folder.
            string current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(P("here")).FullName;
            try
            {
                Run("convertImages_txj", "true", a, "x.png");
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
            Assert.True(File.Exists(P("here/2.png")));
        }

        [Fact]
        public void ConvertPdfToWordHtmlAndPowerPointCarriesThePageText()
        {
            string a = Pdf("a.pdf", 2);
            Run("convert_txj", "true", a, P("out/a.docx"));
            Assert.Contains("Alpha page 2", Text(P("out/a.docx")));
            Run("convert_txj", "true", a, P("out/a.html"));
            Assert.Contains("Alpha page 2", File.ReadAllText(P("out/a.html")));
            Run("convert_txj", "true", a, P("out/a.pptx"));
            Assert.Contains("Alpha page 2", Text(P("out/a.pptx")));
        }

        [Fact]
        public void ConvertPdfToExcelWritesASheetAPageAndARowALine()
        {
            Run("convert_txj", "true", Pdf("a.pdf", 2), P("out/a.xlsx"));
            using (ExcelPackage package = new ExcelPackage(new FileInfo(P("out/a.xlsx"))))
            {
                Assert.Equal(2, package.Workbook.Worksheets.Count);
                var sheet = package.Workbook.Worksheets["Sheet2"];
                Assert.Equal(("Alpha page 2", "line two"), (sheet.Cells[1, 1].Text, sheet.Cells[2, 1].Text));
            }
        }

        [Fact]
        public void Word2PdfKeepsTheFirstTwoSectionsWhenNotLoggedIn()
        {
            string a = Docx("a.docx", 3);
            Run("word2Pdf_txj", "true", a, P("out/all.pdf"));
            Assert.Contains("Section 3 text", Text(P("out/all.pdf")));
            Run("word2Pdf_txj", "false", a, P("out/guest.pdf"));
            Assert.Equal(new[] { "Section 1 text", "Section 2 text" }, Titles(P("out/guest.pdf")));
            Run("word2Pdf_txj", "false", Docx("one.docx", 1), P("out/one.pdf"));
            Assert.Equal(new[] { "Section 1 text" }, Titles(P("out/one.pdf")));
        }

        [Theory]
        [InlineData("word2Html_txj", "a.html")]
        [InlineData("word2Epub_txj", "a.epub")]
        [InlineData("word2Text_txj", "a.txt")]
        public void Word2OtherFormatsCarryTheText(string order, string output)
        {
            Run(order, "true", Docx("a.docx", 3), P("out/" + output));
            Assert.Contains("Section 3 text", output.EndsWith(".epub") ? Text(P("out/" + output)) : File.ReadAllText(P("out/" + output)));
        }

        [Fact]
        public void Word2DocxTurnsAWord97FileIntoDocx()
        {
            File.WriteAllBytes(P("a.doc"), Aspose.Office.ToBytes(File.ReadAllBytes(Docx("a.docx", 1)), ".docx", "doc"));
            Run("word2Docx_txj", "true", P("a.doc"), P("out/a.docx"));
            string xml = Text(P("out/a.docx"));
            Assert.Contains("Section 1 text", xml);
            Assert.Contains("<w:b/>", xml);
        }

        [Fact]
        public void Text2WordHoldsEachLine()
        {
            File.WriteAllText(P("a.txt"), "第一行\nsecond line\n");
            Run("text2Word_txj", "false", P("a.txt"), P("out/a.docx"));
            string xml = Text(P("out/a.docx"));
            Assert.Contains("第一行", xml);
            Assert.Contains("second line", xml);
        }

        [Fact]
        public void EncryptWordProtectsAndOnlyThePasswordUnprotects()
        {
            Run("encryptWord_txj", "true", Docx("a.docx", 1), P("out/e.docx"), "secret");
            Assert.True(ReadOnlyProtected(P("out/e.docx")));
            Run("decryptWord_txj", "true", P("out/e.docx"), P("out/w.docx"), "wrong");
            Assert.True(ReadOnlyProtected(P("out/w.docx")));
            Run("decryptWord_txj", "true", P("out/e.docx"), P("out/d.docx"), "secret");
            Assert.False(ReadOnlyProtected(P("out/d.docx")));
        }

        [Fact]
        public void Excel2PdfShowsEverySheet()
        {
            Run("excel2Pdf_txj", "false", Xlsx("a.xlsx"), P("out/a.pdf"));
            string text = Text(P("out/a.pdf"));
            Assert.Contains("Apple", text);
            Assert.Contains("Banana", text);
        }

        [Fact]
        public void EncryptExcelNeedsThePasswordAndDecryptExcelRemovesIt()
        {
            Run("encryptExcel_txj", "true", Xlsx("a.xlsx"), P("out/e.xlsx"), "secret");
            Assert.ThrowsAny<Exception>(() => new ExcelPackage(new FileInfo(P("out/e.xlsx"))).Dispose());
            Assert.Contains("password", Fails("decryptExcel_txj", "true", P("out/e.xlsx"), P("out/w.xlsx"), "wrong"));
            Run("decryptExcel_txj", "true", P("out/e.xlsx"), P("out/d.xlsx"), "secret");
            using (ExcelPackage package = new ExcelPackage(new FileInfo(P("out/d.xlsx"))))
            {
                Assert.Equal("Banana", package.Workbook.Worksheets["Two"].Cells[2, 2].Text);
            }
        }

        [Fact]
        public void Ppt2PdfMakesAPageASlide()
        {
            Run("convert_txj", "true", Pdf("a.pdf", 2), P("slides.pptx"));
            Run("ppt2Pdf_txj", "false", P("slides.pptx"), P("out/s.pdf"));
            Assert.Equal(new[] { "Alpha page 1", "Alpha page 2" }, Titles(P("out/s.pdf")));
        }
    }
}
