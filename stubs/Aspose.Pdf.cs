// Stand-in for Aspose.Pdf, which no registry here serves: only the members that src/Program.cs calls.
// PDFsharp keeps the pages, saves and encrypts; PdfPig reads text and images; PDFtoImage renders pages;
// EPPlus writes the sheet output; LibreOffice (see Office.cs) writes Word, HTML and PowerPoint output
// and reads SVG.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace Aspose.Pdf
{
    public class License : StandInLicense
    {
    }

    public enum SaveFormat
    {
        Pdf,
        DocX,
        Html
    }

    public enum CryptoAlgorithm
    {
        AESx128
    }

    /// <summary>The permission bits of the PDF standard security handler (print is 4, and so on).</summary>
    [Flags]
    public enum Permissions
    {
    }

    public class SvgLoadOptions
    {
    }

    public class MarginInfo
    {
        public double Left { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }
        public double Bottom { get; set; }
    }

    public class PageInfo
    {
        public double Width { get; set; } = 595;
        public double Height { get; set; } = 842;
        public MarginInfo Margin { get; } = new MarginInfo();
    }

    public class Image
    {
        public string File { get; set; }
    }

    public class Page
    {
        // A page of an opened PDF is its source document and index; a page made by Pages.Add()
        // has neither and is drawn from PageInfo and Paragraphs when the document is saved.
        internal PdfDocument Source;
        internal int Index;

        public PageInfo PageInfo { get; } = new PageInfo();
        public List<Image> Paragraphs { get; } = new List<Image>();
        public Resources Resources => new Resources(this);

        public IEnumerable<Aspose.Pdf.Annotations.Annotation> Annotations
        {
            get
            {
                if (Source == null)
                {
                    return Enumerable.Empty<Aspose.Pdf.Annotations.Annotation>();
                }
                var annotations = Source.Pages[Index].Annotations;
                return Enumerable.Range(0, annotations.Count).Select(i => new Aspose.Pdf.Annotations.Annotation(annotations[i])).ToList();
            }
        }

        /// <summary>This page alone, as a PDF file's bytes.</summary>
        internal byte[] ToPdf()
        {
            return new Document { Pages = { this } }.ToBytes();
        }
    }

    public class PageCollection : IEnumerable<Page>
    {
        private readonly List<Page> pages = new List<Page>();

        public int Count => pages.Count;

        /// <summary>Pages are numbered from 1.</summary>
        public Page this[int number] => pages[number - 1];

        public Page Add()
        {
            Page page = new Page();
            pages.Add(page);
            return page;
        }

        public void Add(Page page)
        {
            pages.Add(page);
        }

        public void Add(IEnumerable<Page> morePages)
        {
            pages.AddRange(morePages);
        }

        public IEnumerator<Page> GetEnumerator() => pages.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Resources
    {
        internal Resources(Page page)
        {
            Images = new XImageCollection(page);
        }

        public XImageCollection Images { get; }
    }

    public class XImageCollection : IEnumerable<XImage>
    {
        private readonly List<XImage> images;

        internal XImageCollection(Page page)
        {
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(page.ToPdf()))
            {
                images = pdf.GetPage(1).GetImages().Select(image => new XImage(image)).ToList();
            }
        }

        /// <summary>Images are numbered from 1, like pages.</summary>
        public XImage this[int number] => images[number - 1];

        public IEnumerator<XImage> GetEnumerator() => images.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class XImage
    {
        private readonly UglyToad.PdfPig.Content.IPdfImage image;

        internal XImage(UglyToad.PdfPig.Content.IPdfImage image)
        {
            this.image = image;
        }

        /// <summary>Writes the image as JPEG: JPEG data as it is stored, any other image decoded and re-encoded.</summary>
        public void Save(Stream stream)
        {
            if (image.TryGetPng(out byte[] png))
            {
                using (Bitmap bitmap = new Bitmap(new MemoryStream(png)))
                {
                    bitmap.Save(stream, ImageFormat.Jpeg);
                }
            }
            else
            {
                stream.Write(image.RawMemory.Span);
            }
        }
    }

    public abstract class SaveOptions
    {
        internal abstract void Save(Document document, string path);
    }

    /// <summary>A sheet a page and a row a line of the page's text.</summary>
    public class ExcelSaveOptions : SaveOptions
    {
        public bool InsertBlankColumnAtFirst { get; set; }

        internal override void Save(Document document, string path)
        {
            using (ExcelPackage package = new ExcelPackage())
            {
                foreach (string text in document.PageTexts())
                {
                    var sheet = package.Workbook.Worksheets.Add("Sheet" + (package.Workbook.Worksheets.Count + 1));
                    string[] lines = text.Split('\n');
                    for (int row = 0; row < lines.Length; row++)
                    {
                        sheet.Cells[row + 1, InsertBlankColumnAtFirst ? 2 : 1].Value = lines[row].TrimEnd('\r');
                    }
                }
                package.SaveAs(new FileInfo(path));
            }
        }
    }

    public class PptxSaveOptions : SaveOptions
    {
        internal override void Save(Document document, string path)
        {
            Office.Convert(document.ToBytes(), ".pdf", "pptx", path, "impress_pdf_import");
        }
    }

    public class Document
    {
        private bool encrypt;
        private string userPassword;
        private string ownerPassword;
        private Permissions permissions;
        private Optimization.OptimizationOptions optimization;

        public Document()
        {
        }

        public Document(string path) : this(File.OpenRead(path), null)
        {
        }

        public Document(string path, string password) : this(File.OpenRead(path), password)
        {
        }

        /// <summary>LibreOffice turns the SVG drawing into a PDF, which is then opened.</summary>
        public Document(string path, SvgLoadOptions options) : this(new MemoryStream(Office.ToBytes(File.ReadAllBytes(path), ".svg", "pdf")), null)
        {
        }

        private Document(Stream stream, string password)
        {
            using (stream)
            {
                PdfDocument source = PdfReader.Open(stream, password, PdfDocumentOpenMode.Import);
                for (int i = 0; i < source.PageCount; i++)
                {
                    Pages.Add(new Page { Source = source, Index = i });
                }
            }
        }

        public PageCollection Pages { get; } = new PageCollection();
        public PageInfo PageInfo { get; } = new PageInfo();
        public Forms.Form Form => new Forms.Form(Pages.Select(page => page.Source).Where(source => source != null).Distinct());

        public void Encrypt(string userPassword, string ownerPassword, Permissions permissions, CryptoAlgorithm cryptoAlgorithm)
        {
            encrypt = true;
            this.userPassword = userPassword;
            this.ownerPassword = ownerPassword;
            this.permissions = permissions;
        }

        /// <summary>The next save is not encrypted; the password was given when the file was opened.</summary>
        public void Decrypt()
        {
            encrypt = false;
        }

        public void OptimizeResources(Optimization.OptimizationOptions options)
        {
            optimization = options;
        }

        public void Save(string path)
        {
            Save(path, SaveFormat.Pdf);
        }

        public void Save(string path, SaveFormat format)
        {
            if (format == SaveFormat.Pdf)
            {
                using (PdfDocument pdf = Build())
                {
                    pdf.Save(path);
                }
            }
            else
            {
                // Draw's PDF import keeps the text as text in HTML; Writer's turns it into pictures there.
                Office.Convert(ToBytes(), ".pdf", format == SaveFormat.Html ? "html" : "docx", path, format == SaveFormat.Html ? "draw_pdf_import" : "writer_pdf_import");
            }
        }

        public void Save(string path, SaveOptions options)
        {
            options.Save(this, path);
        }

        internal byte[] ToBytes()
        {
            using (PdfDocument pdf = Build())
            using (MemoryStream stream = new MemoryStream())
            {
                pdf.Save(stream, false);
                return stream.ToArray();
            }
        }

        /// <summary>The text of each page, its lines in reading order.</summary>
        internal List<string> PageTexts()
        {
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(ToBytes()))
            {
                return pdf.GetPages().Select(page => ContentOrderTextExtractor.GetText(page)).ToList();
            }
        }

        /// <summary>A new PDF of these pages: opened pages are copied, new ones are drawn.</summary>
        private PdfDocument Build()
        {
            PdfDocument pdf = new PdfDocument();
            foreach (Page page in Pages)
            {
                if (page.Source != null)
                {
                    pdf.AddPage(page.Source.Pages[page.Index]);
                    continue;
                }
                PdfPage added = pdf.AddPage();
                added.Width = XUnit.FromPoint(page.PageInfo.Width);
                added.Height = XUnit.FromPoint(page.PageInfo.Height);
                MarginInfo margin = page.PageInfo.Margin;
                using (XGraphics graphics = XGraphics.FromPdfPage(added))
                {
                    foreach (Image image in page.Paragraphs)
                    {
                        using (PdfSharp.Drawing.XImage picture = LoadPicture(image.File))
                        {
                            graphics.DrawImage(picture, margin.Left, margin.Top, page.PageInfo.Width - margin.Left - margin.Right, page.PageInfo.Height - margin.Top - margin.Bottom);
                        }
                    }
                }
            }
            if (encrypt)
            {
                var settings = pdf.SecuritySettings;
                settings.UserPassword = userPassword;
                settings.OwnerPassword = ownerPassword;
                int bits = (int)permissions;
                settings.PermitPrint = (bits & 4) != 0;
                settings.PermitModifyDocument = (bits & 8) != 0;
                settings.PermitExtractContent = (bits & 16) != 0;
                settings.PermitAnnotations = (bits & 32) != 0;
                settings.PermitFormsFill = (bits & 256) != 0;
                settings.PermitAssembleDocument = (bits & 1024) != 0;
                settings.PermitFullQualityPrint = (bits & 2048) != 0;
                pdf.SecurityHandler.SetEncryptionToV4UsingAES(true);
            }
            if (optimization != null)
            {
                optimization.Apply(pdf);
            }
            return pdf;
        }

        /// <summary>PDFsharp reads JPEG and PNG files itself; other formats go through PNG first.</summary>
        private static PdfSharp.Drawing.XImage LoadPicture(string file)
        {
            string extension = Path.GetExtension(file).ToLower();
            if (extension == ".jpg" || extension == ".jpeg" || extension == ".png")
            {
                return PdfSharp.Drawing.XImage.FromFile(file);
            }
            MemoryStream png = new MemoryStream();
            using (Bitmap bitmap = new Bitmap(file))
            {
                bitmap.Save(png, ImageFormat.Png);
            }
            return PdfSharp.Drawing.XImage.FromStream(png);
        }
    }
}

namespace Aspose.Pdf.Annotations
{
    public class Annotation
    {
        private readonly PdfSharp.Pdf.Annotations.PdfAnnotation annotation;

        internal Annotation(PdfSharp.Pdf.Annotations.PdfAnnotation annotation)
        {
            this.annotation = annotation;
        }

        /// <summary>The mark stays visible and can no longer be changed.</summary>
        public void Flatten()
        {
            annotation.Flags |= PdfSharp.Pdf.Annotations.PdfAnnotationFlags.ReadOnly;
        }
    }
}

namespace Aspose.Pdf.Forms
{
    public class Form
    {
        internal Form(IEnumerable<PdfDocument> sources)
        {
            Fields = sources.Select(source => source.Internals.Catalog.Elements.GetDictionary("/AcroForm")?.Elements.GetArray("/Fields"))
                .Where(fields => fields != null)
                .SelectMany(fields => Enumerable.Range(0, fields.Elements.Count).Select(i => new Field(fields.Elements.GetDictionary(i))))
                .ToList();
        }

        public IEnumerable<Field> Fields { get; }
    }

    public class Field
    {
        private readonly PdfDictionary field;

        internal Field(PdfDictionary field)
        {
            this.field = field;
        }

        /// <summary>The field keeps its value and can no longer be filled in (the ReadOnly bit of /Ff).</summary>
        public void Flatten()
        {
            field.Elements.SetInteger("/Ff", field.Elements.GetInteger("/Ff") | 1);
        }
    }
}

namespace Aspose.Pdf.Text
{
    public class TextAbsorber
    {
        public string Text { get; private set; } = "";

        public void Visit(Document document)
        {
            Text = string.Join(Environment.NewLine, document.PageTexts());
        }
    }
}

namespace Aspose.Pdf.Devices
{
    public class Resolution
    {
        internal readonly int Dpi;

        public Resolution(int dpi)
        {
            Dpi = dpi;
        }
    }

    /// <summary>PDFtoImage renders the page as PNG; other formats are re-encoded with System.Drawing.</summary>
    public abstract class ImageDevice
    {
        private readonly Resolution resolution;
        private readonly ImageFormat format;

        protected ImageDevice(Resolution resolution, ImageFormat format)
        {
            this.resolution = resolution;
            this.format = format;
        }

        public void Process(Page page, Stream output)
        {
            MemoryStream png = new MemoryStream();
            PDFtoImage.Conversion.SavePng(png, page.ToPdf(), 0, null, new PDFtoImage.RenderOptions(Dpi: resolution.Dpi));
            if (format.Equals(ImageFormat.Png))
            {
                png.WriteTo(output);
                return;
            }
            png.Position = 0;
            using (Bitmap bitmap = new Bitmap(png))
            {
                bitmap.Save(output, format);
            }
        }
    }

    public class PngDevice : ImageDevice
    {
        public PngDevice(Resolution resolution) : base(resolution, ImageFormat.Png)
        {
        }
    }

    public class JpegDevice : ImageDevice
    {
        public JpegDevice(Resolution resolution) : base(resolution, ImageFormat.Jpeg)
        {
        }
    }

    public class BmpDevice : ImageDevice
    {
        public BmpDevice(Resolution resolution) : base(resolution, ImageFormat.Bmp)
        {
        }
    }

    public class GifDevice : ImageDevice
    {
        public GifDevice(Resolution resolution) : base(resolution, ImageFormat.Gif)
        {
        }
    }
}

namespace Aspose.Pdf.Optimization
{
    public enum ImageCompressionVersion
    {
        Mixed
    }

    public class ImageCompressionOptions
    {
        public bool CompressImages { get; set; }
        public int ImageQuality { get; set; }
        public int MaxResolution { get; set; }
        public bool ResizeImages { get; set; }
        public ImageCompressionVersion Version { get; set; }
    }

    /// <summary>
    /// PDFsharp writes only the objects that the pages reach, so unused objects and streams go in any
    /// case; fonts stay embedded, and duplicate streams and page contents are not merged.
    /// </summary>
    public class OptimizationOptions
    {
        public ImageCompressionOptions ImageCompressionOptions { get; } = new ImageCompressionOptions();
        public bool UnembedFonts { get; set; }
        public bool RemoveUnusedObjects { get; set; }
        public bool RemoveUnusedStreams { get; set; }
        public bool LinkDuplcateStreams { get; set; }
        public bool AllowReusePageContent { get; set; }

        /// <summary>Compressed streams, and JPEG images re-encoded at ImageQuality (at most MaxResolution dpi of their page with ResizeImages).</summary>
        internal void Apply(PdfDocument pdf)
        {
            pdf.Options.CompressContentStreams = true;
            pdf.Options.FlateEncodeMode = PdfFlateEncodeMode.BestCompression;
            if (!ImageCompressionOptions.CompressImages)
            {
                return;
            }
            var done = new HashSet<PdfDictionary>();
            foreach (PdfPage page in pdf.Pages)
            {
                PdfDictionary xObjects = page.Resources.Elements.GetDictionary("/XObject");
                if (xObjects == null)
                {
                    continue;
                }
                foreach (PdfItem item in xObjects.Elements.Values)
                {
                    if (item is PdfSharp.Pdf.Advanced.PdfReference reference && reference.Value is PdfDictionary image
                        && image.Elements.GetName("/Filter") == "/DCTDecode" && done.Add(image))
                    {
                        Recompress(image, page.Width.Inch);
                    }
                }
            }
        }

        private void Recompress(PdfDictionary image, double pageInches)
        {
            using (Bitmap original = new Bitmap(new MemoryStream(image.Stream.Value)))
            {
                double scale = ImageCompressionOptions.ResizeImages ? Math.Min(1, ImageCompressionOptions.MaxResolution * pageInches / original.Width) : 1;
                using (Bitmap resized = new Bitmap(original, Math.Max(1, (int)(original.Width * scale)), Math.Max(1, (int)(original.Height * scale))))
                using (MemoryStream jpeg = new MemoryStream())
                {
                    ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(encoder => encoder.FormatID == ImageFormat.Jpeg.Guid);
                    EncoderParameters parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)ImageCompressionOptions.ImageQuality);
                    resized.Save(jpeg, codec, parameters);
                    image.Stream.Value = jpeg.ToArray();
                    image.Elements.SetInteger("/Width", resized.Width);
                    image.Elements.SetInteger("/Height", resized.Height);
                    image.Elements.SetName("/ColorSpace", "/DeviceRGB");
                    image.Elements.SetInteger("/BitsPerComponent", 8);
                    image.Elements.Remove("/DecodeParms");
                }
            }
        }
    }
}
