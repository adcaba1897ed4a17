/*
 * A command-line document tool built on the Aspose PDF, Words, Cells and Slides libraries. It
 * converts between formats, renders PDF pages to images, extracts PDF images and text, splits,
 * merges, encrypts, decrypts and compresses files. Main reads a command name, a login flag, an
 * input path, an output path and an optional fifth argument, then dispatches to one static helper.
 * The static isLogin flag is set by Main before any helper runs and is read by backDocument and
 * backDocumentWord: when it is not "true", the PDF helpers that load through backDocument get at
 * most the first two pages, and the Word helpers get at most the first two sections. Every helper
 * wraps its work in a catch that prints the exception message and rethrows it.
 */
using System;
using System.IO;
using System.Linq;
using Aspose.Pdf;
using Aspose.Pdf.Text;
using Aspose.Pdf.Devices;
using Aspose.Pdf.Annotations;
using Aspose.Pdf.Optimization;
using System.Text;
using Aspose.Words;
using Aspose.Cells;
using Aspose.Slides;
using Document = Aspose.Pdf.Document;

namespace ConsoleApp1
{
    class Program
    {
        /// <summary>
        /// Holds the raw second argument. It is compared with "true" exactly and case-sensitively,
        /// so "True", "1" or any other value selects the limited preview path in backDocument and
        /// backDocumentWord.
        /// </summary>
        public static string isLogin = "false";
        /// <summary>
        /// Expects args[0] = command, args[1] = login flag, args[2] = input path and args[3] =
        /// output path. args[4] is a page list, a path list or a password, depending on the
        /// command.
        /// </summary>
        static void Main(string[] args)
        {
            // With fewer than four arguments the process ends silently, with no message and no
            // output.
            if (args.Length < 4)
            {
                return;
            }
            string order = args[0];
            // This must be assigned before any dispatch below, because the loaders read the field
            // at call time rather than taking it as a parameter.
            isLogin = args[1];
            string inputPath = args[2];
            string outPath = args[3];
            // Takes the text after the last dot of the output path. For example, "out/report.DOCX"
            // gives "DOCX", lowercased to "docx". With no dot, LastIndexOf returns -1, so
            // Substring(0, Length) returns the whole path. Only the PDF convert and image commands
            // use this value.
            string extension = outPath.Substring(outPath.LastIndexOf(".") + 1, outPath.Length - outPath.LastIndexOf(".") - 1);
            extension = extension.ToLower();
            // Only the main input path is checked here. The extra paths for concatPdfs are not
            // checked until they are opened.
            if (!File.Exists(inputPath))
            {
                Console.WriteLine("error-文件不存在");
                return;
            }
            // Creates the output folder, and any missing parents, so later saves and the per-page
            // files written into this folder do not fail on a missing directory.
            string dir = Path.GetDirectoryName(Path.GetFullPath(outPath));
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // 设置zhi'h 
            try
            {
                // Each library reads a license from a file named "License". Any exception is
                // swallowed, so a missing or bad license file does not stop the command from
                // running.
                Aspose.Cells.License LicCells = new Aspose.Cells.License();
                LicCells.SetLicense("License");
                Aspose.Pdf.License LicPdf = new Aspose.Pdf.License();
                LicPdf.SetLicense("License");
                Aspose.Words.License LicWords = new Aspose.Words.License();
                LicWords.SetLicense("License");
            }
            catch (Exception)
            {
            }

            // 执行指 
            if (order == "convert_txj")
            {
                // The page list is optional here. An empty string makes backDocument return the
                // whole document for logged-in callers.
                String pagesStr = args.Length > 4 ? args[4] : "";    // 传递zhi
                convertPdf(inputPath, outPath, extension, pagesStr);
            }
            else if (order == "convertImages_txj")
            {
                String pagesStr = args.Length > 4 ? args[4] : "";    // 传递zhi
                ConvertPDFusingImageDevice(inputPath, outPath, extension, pagesStr);
            }
            else if (order == "extractPdfImages_txj")
            {
                String pagesStr = args.Length > 4 ? args[4] : "";    // 传递zhi
                extractPdfImages(inputPath, outPath, pagesStr);
            }
            else if (order == "extractPdfText_txj")
            {
                String pagesStr = args.Length > 4 ? args[4] : "";    // 传递zhi
                extractPdfText(inputPath, outPath, pagesStr);
            }
            else if (order == "image2pdf_txj")
            {
                // image2pdf opens the input directly rather than through backDocument, so the page
                // limit does not apply.
                image2pdf(inputPath, outPath);
            }
            else if (order == "word2Pdf_txj")
            {
                // These Word commands load through backDocumentWord, so a caller that is not
                // logged in gets only the leading sections.
                word2Pdf(inputPath, outPath);
            }
            else if (order == "word2Html_txj")
            {
                word2Html(inputPath, outPath);
            }
            else if (order == "word2Docx_txj")
            {
                word2Docx(inputPath, outPath);
            }
            else if (order == "word2Epub_txj")
            {
                word2Epub(inputPath, outPath);
            }
            else if (order == "word2Text_txj")
            {
                word2Text(inputPath, outPath);
            }
            else if (order == "text2Word_txj")
            {
                // text2Word opens the file directly, so the section limit does not apply.
                text2Word(inputPath, outPath);
            }
            else if (order == "excel2Pdf_txj")
            {
                // Excel and PowerPoint conversion always uses the whole file; there is no preview
                // limit on this path.
                excel2Pdf(inputPath, outPath);
            }
            else if (order == "ppt2Pdf_txj")
            {
                ppt2Pdf(inputPath, outPath);
            }
            else if (order == "splitPdf_txj")
            {
                // splitPdf takes no page list. It splits whatever backDocument returns for an
                // empty list.
                splitPdf(inputPath, outPath);
            }
            else if (order == "splitPdfPages_txj")
            {
                // From here on the fifth argument is required. With exactly four arguments,
                // args[4] throws IndexOutOfRangeException before the helper is called.
                String pageIdStr = args[4];    // 传递zhi
                splitPdfPages(inputPath, outPath, pageIdStr);
            }
            else if (order == "concatPdfs_txj")
            {
                // A comma-separated list of further PDF paths, appended after the input file in
                // the order given.
                String pdfStr = args[4];    // 传递zhi
                concatPdfs(inputPath, outPath, pdfStr);
            }
            else if (order == "encryptPdf_txj")
            {
                // The password arrives as a plain command-line argument and is passed unchanged to
                // the helper.
                String password = args[4];    // 传递zhi
                encryptPdf(inputPath, outPath, password);
            }
            else if (order == "decryptPdf_txj")
            {
                String password = args[4];    // 传递zhi
                decryptPdf(inputPath, outPath, password);
            }
            else if (order == "encryptWord_txj")
            {
                String password = args[4];    // 传递zhi
                encryptWord(inputPath, outPath, password);
            }
            else if (order == "decryptWord_txj")
            {
                String password = args[4];    // 传递zhi
                decryptWord(inputPath, outPath, password);
            }
            else if (order == "encryptExcel_txj")
            {
                String password = args[4];    // 传递zhi
                encryptExcel(inputPath, outPath, password);
            }
            else if (order == "decryptExcel_txj")
            {
                String password = args[4];    // 传递zhi
                decryptExcel(inputPath, outPath, password);
            }
            else if (order == "compressPdf_txj")
            {
                compressPdf(inputPath, outPath);
            }
            else if (order == "pdfPagesNum_txj")
            {
                // Counts pages on the full document loaded directly, so the result is the same
                // whatever the login flag is.
                Console.WriteLine("{0}", pdfPagesNum(inputPath));
            }
            else
            {
                // An unknown command prints a message and returns normally, without writing
                // output.
                Console.WriteLine("该扩展不支持！");
            }

        }
        /// <summary>
        /// 获取pdf的页数
        /// </summary>
        /// <param name="inputPath"></param>
        /// <returns></returns>
        public static int pdfPagesNum(string inputPath)
        {
            // Loads the whole file and returns its page count. A file that cannot be opened throws
            // straight to Main, because there is no catch here.
            Document doc = new Document(inputPath);

            return doc.Pages.Count;
        }

        /// <summary>
        /// pdf2other
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        /// <param name="extension"></param>
        public static void convertPdf(string inputPath, string outPath, string extension, string pagesStr)
        {

            // Picks the target format from the output extension and saves the document that
            // backDocument returns. "doc" and "docx" both produce DOCX content, and "ppt" and
            // "pptx" both go through PptxSaveOptions. The extension only selects the branch; the
            // file is written under the path given.
            Document pdfDocument = backDocument(inputPath, pagesStr);
            try
            {
                if (extension == "doc" || extension == "docx")
                {
                    pdfDocument.Save(outPath, Aspose.Pdf.SaveFormat.DocX);
                }
                else if (extension == "xls" || extension == "xlsx")
                {
                    ExcelSaveOptions save = new ExcelSaveOptions();
                    // Turning off the leading blank column keeps the extracted table data starting
                    // in column A.
                    save.InsertBlankColumnAtFirst = false;
                    pdfDocument.Save(outPath, save);
                }
                else if (extension == "ppt" || extension == "pptx")
                {
                    PptxSaveOptions save = new PptxSaveOptions();
                    pdfDocument.Save(outPath, save);
                }
                else if (extension == "html")
                {
                    pdfDocument.Save(outPath, Aspose.Pdf.SaveFormat.Html);
                }
                else if (extension == "pdf")
                {
                    pdfDocument.Save(outPath, Aspose.Pdf.SaveFormat.Pdf);
                }
                else
                {
                    // An unsupported extension writes no file. The method returns normally, so the
                    // process exits without an error.
                    Console.WriteLine("该扩展不支持！");
                }
            }
            catch (Exception ex)
            {

                // The message goes to standard output for the caller, and the rethrow makes the
                // failure still end the process with an unhandled exception.
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// pdf2image
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        /// <param name="extension"></param>
        public static void ConvertPDFusingImageDevice(string inputPath, string outPath, string extension, string pagesStr)
        {
            // Renders each page of the loaded document to its own image file in the output path's
            // folder. The output file name itself is ignored. For example, outPath
            // "/tmp/x/out.png" produces "/tmp/x/1.png", "/tmp/x/2.png" and so on. Numbers follow
            // positions in the loaded document, so the page list "3,5" writes 1.png for page 3 and
            // 2.png for page 5.
            Document pdfDocument = backDocument(inputPath, pagesStr);
            outPath = Path.GetDirectoryName(Path.GetFullPath(outPath));
            // 建立图片规则
            Resolution resolution = new Resolution(400);
            // All four devices are built at 400 DPI up front, but only the one matching the
            // extension is used.
            PngDevice pngDevice = new PngDevice(resolution);
            BmpDevice bmpDevice = new BmpDevice(resolution);
            GifDevice gifDevice = new GifDevice(resolution);
            JpegDevice jpegDevice = new JpegDevice(resolution);
            try
            {
                // The extension check runs before the loop, so no files are created for an
                // unsupported type.
                if (extension != "png" && extension != "jpg" && extension != "jpeg" && extension != "bmp" && extension != "gif")
                {
                    Console.WriteLine("该扩展不支持！");
                    return;
                }
                // Aspose page collections are 1-based, so the loop runs from 1 through Count
                // inclusive.
                for (int pageCount = 1; pageCount <= pdfDocument.Pages.Count; pageCount++)
                {
                    // FileMode.Create overwrites any earlier file with the same page number.
                    using (FileStream imageStream = new FileStream(outPath + "/" + pageCount + "." + extension, FileMode.Create))
                    {
                        if (extension == "png")
                            pngDevice.Process(pdfDocument.Pages[pageCount], imageStream);
                        if (extension == "jpg" || extension == "jpeg")
                            jpegDevice.Process(pdfDocument.Pages[pageCount], imageStream);
                        if (extension == "bmp")
                            bmpDevice.Process(pdfDocument.Pages[pageCount], imageStream);
                        if (extension == "gif")
                            gifDevice.Process(pdfDocument.Pages[pageCount], imageStream);
                        imageStream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 提取指定图像
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void extractPdfImages(string inputPath, string outPath, string pagesStr)
        {
            // Saves every image resource of every loaded page into the output path's folder,
            // ignoring the output file name. As with rendering, page numbers are positions in the
            // document returned by backDocument, not original page numbers.
            Document pdfDocument = backDocument(inputPath, pagesStr);
            outPath = Path.GetDirectoryName(Path.GetFullPath(outPath));
            try
            {
                for (int pageCount = 1; pageCount <= pdfDocument.Pages.Count; pageCount++)
                {
                    // 找到第every 页的所有的图
                    XImageCollection collection = pdfDocument.Pages[pageCount].Resources.Images;
                    // Image collections are also 1-based. Count() here is the LINQ extension over
                    // the collection.
                    for (int i = 1; i <= collection.Count(); i++)
                    {
                        // 保存图
                        XImage image = collection[i];
                        // The file name is page position, underscore, image index. For example,
                        // the second image on page 3 becomes "3_2.jpg". The .jpg suffix is fixed
                        // whatever the image's own format.
                        FileStream imageStream = new FileStream(outPath + "/" + pageCount + "_" + i + ".jpg", FileMode.Create);
                        image.Save(imageStream);
                        imageStream.Close();

                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 提取指定页的文字
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        /// <param name="pagesStr"></param>
        public static void extractPdfText(string inputPath, string outPath, string pagesStr = "")
        {
            // TextAbsorber visits every page of the loaded document and collects the text into one
            // string. File.WriteAllText writes it as UTF-8, replacing any existing file. An empty
            // page list means all pages for logged-in callers, but only the first one or two pages
            // otherwise.
            Document pdfDocument = backDocument(inputPath, pagesStr);
            try
            {
                TextAbsorber textAbsorber = new TextAbsorber();
                textAbsorber.Visit(pdfDocument);
                File.WriteAllText(outPath, textAbsorber.Text);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 分割pdf
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void splitPdf(string inputPath, string outPath)
        {
            // Writes each loaded page as a one-page PDF named by its position, in the output
            // path's folder. With an empty page list, backDocument gives the full document when
            // logged in, so a 10-page file yields 1.pdf through 10.pdf. Otherwise it yields at
            // most 1.pdf and 2.pdf.
            Document pdfDocument = backDocument(inputPath, "");
            outPath = Path.GetDirectoryName(Path.GetFullPath(outPath));
            try
            {
                for (int pageCount = 1; pageCount <= pdfDocument.Pages.Count; pageCount++)
                {
                    Page newPage = pdfDocument.Pages[pageCount];
                    Document newDocument = new Document();
                    newDocument.Pages.Add(newPage);
                    newDocument.Save(outPath + "/" + pageCount + ".pdf");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 分割指定页
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        /// <param name="pageIdStr"></param>
        public static void splitPdfPages(string inputPath, string outPath, string pageIdStr)
        {
            // RemoveEmptyEntries drops blanks, so "2,,5," becomes ["2", "5"]. Pages are placed in
            // the listed order into a single output file.
            string[] pageIds = pageIdStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            Document pdfDocument = backDocument(inputPath, "");
            Page[] pages = new Page[pageIds.Length];
            try
            {
                for (int pageCount = 0; pageCount < pageIds.Length; pageCount++)
                {
                    // The numbers are 1-based page numbers in the document loaded above. A
                    // non-numeric entry makes int.Parse throw, and a number past the loaded page
                    // count fails at the indexer. Both are caught below. When not logged in, only
                    // pages 1 and 2 exist to choose from.
                    int i = int.Parse(pageIds[pageCount]);
                    pages[pageCount] = pdfDocument.Pages[i];
                }
                // The collection initializer calls Pages.Add with the whole array, appending the
                // chosen pages in array order.
                Document newDocument = new Document()
                {
                    Pages = { pages }
                };
                newDocument.Save(outPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 合并pdf
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        /// <param name="pdfStr"></param>
        public static void concatPdfs(string inputPath, string outPath, string pdfStr)
        {
            // The input file goes first, then each listed path in order. Every file passes through
            // backDocument with an empty list. For a caller who is not logged in, three 5-page
            // files therefore merge into 6 pages.
            string[] pdfIds = pdfStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            Document pdfDocument = backDocument(inputPath, "");
            try
            {
                for (int pageCount = 0; pageCount < pdfIds.Length; pageCount++)
                {
                    Document tmpDocument = backDocument(pdfIds[pageCount], "");
                    // Appends every page of the loaded extra file to the end of the growing
                    // document before the next file is opened.
                    pdfDocument.Pages.Add(tmpDocument.Pages);
                }
                pdfDocument.Save(outPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 图片到pdf
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void image2pdf(string inputPath, string outPath)
        {
            try
            {
                // The format is decided by the input file's extension here, not the output's.
                // "SVG" and "svg" both take the vector path.
                String extension = inputPath.Substring(inputPath.LastIndexOf(".") + 1, inputPath.Length - inputPath.LastIndexOf(".") - 1);
                extension = extension.ToLower();
                if (extension == "svg")
                {
                    SvgLoadOptions loader = new SvgLoadOptions();
                    Document doc = new Document(inputPath, loader);
                    // Zero margins let the drawing fill the page instead of being inset.
                    doc.PageInfo.Margin.Bottom = 0;
                    doc.PageInfo.Margin.Top = 0;
                    doc.PageInfo.Margin.Right = 0;
                    doc.PageInfo.Margin.Left = 0;
                    doc.Save(outPath);
                }
                else
                {
                    // System.Drawing is used only to read the pixel size; Aspose loads the image
                    // itself below.
                    System.Drawing.Image img = System.Drawing.Image.FromFile(inputPath);
                    int height = img.Height;
                    int width = img.Width;
                    // Disposing right away releases the file handle that Image.FromFile keeps
                    // open, before Aspose reads the same file.
                    img.Dispose();
                    Document doc = new Document();
                    Page page = doc.Pages.Add();
                    Aspose.Pdf.Image pdfImage = new Aspose.Pdf.Image();
                    pdfImage.File = inputPath;
                    // The pixel dimensions become the page dimensions, so an 800×600 image gives
                    // an 800-by-600 page. With zero margins, the image fills the page exactly.
                    page.PageInfo.Height = height;
                    page.PageInfo.Width = width;
                    page.PageInfo.Margin.Bottom = 0;
                    page.PageInfo.Margin.Top = 0;
                    page.PageInfo.Margin.Right = 0;
                    page.PageInfo.Margin.Left = 0;
                    page.Paragraphs.Add(pdfImage);
                    doc.Save(outPath);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 加密 pdf
        /// </summary>
        public static void encryptPdf(string inputPath, string outPath, string password)
        {
            try
            {
                Document doc = new Document(inputPath);
                // The full document is opened directly, without the page limit. The same password
                // serves as both the user and owner password, with AES-128 encryption.
                doc.Encrypt(password, password, default(Aspose.Pdf.Permissions), CryptoAlgorithm.AESx128);
                doc.Save(outPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 解密pdf
        /// </summary>
        public static void decryptPdf(string inputPath, string outPath, string password)
        {
            try
            {
                // Opening with the password is what allows reading an encrypted file. A wrong
                // password fails in the constructor, inside the try. Decrypt then removes
                // encryption before the full document is saved.
                Document doc = new Document(inputPath, password);
                doc.Decrypt();
                doc.Save(outPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 解码base64编码
        /// </summary>
        /// <param name="code_type">编码类型包括：us-ascii,unicode,utf-8,utf-7,utf-32</param>
        /// <param name="code">要解码的</param>
        /// <returns></returns>
        public static String DecodeBase64(string code_type, string code)
        {
            // Returns the decoded text in the named encoding. The base64 step sits outside the
            // try, so malformed base64 throws FormatException to the caller. An unknown encoding
            // name is caught, and the original base64 string is returned unchanged.
            string decode = "";
            byte[] bytes = Convert.FromBase64String(code);
            try
            {
                decode = Encoding.GetEncoding(code_type).GetString(bytes);
            }
            catch
            {
                decode = code;
            }
            return decode;
        }
        /// <summary>
        /// 加密word
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void encryptWord(string inputPath, string outPath, string password)
        {
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(inputPath);
                // Applies read-only protection keyed to the password to the whole document. Save
                // without a format picks the output format from the outPath extension.
                doc.Protect(Aspose.Words.ProtectionType.ReadOnly, password);
                doc.Save(outPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 解密word
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void decryptWord(string inputPath, string outPath, string password)
        {
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(inputPath);
                // Removes the document protection using the given password, then saves the full
                // document in the format implied by outPath.
                doc.Unprotect(password);
                doc.Save(outPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 加密excel
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void encryptExcel(string inputPath, string outPath, string password)
        {
            try
            {
                Workbook workbook = new Workbook(inputPath);
                // Setting the workbook password makes the saved file require it to open. The
                // output format follows the outPath extension.
                workbook.Settings.Password = password;
                workbook.Save(outPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 解密excel
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void decryptExcel(string inputPath, string outPath, string password)
        {
            // Opens a password-protected workbook and writes an unprotected copy to outPath.
            try
            {
                // An encrypted workbook opens only with its password.
                Aspose.Cells.LoadOptions loadOptions = new Aspose.Cells.LoadOptions();
                loadOptions.Password = password;
                Workbook workbook = new Workbook(inputPath, loadOptions);
                // Removes workbook-level protection with the same password, separately from the
                // file-open password cleared below.
                workbook.Unprotect(password);
                // Clearing the password saves the workbook without encryption.
                workbook.Settings.Password = null;
                workbook.Save(outPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 压缩pdf
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void compressPdf(string inputPath, string outPath)
        {
            // Lossy size reduction of the loaded document. It recompresses and downsizes images,
            // unembeds fonts, drops unused objects and streams, merges duplicate streams, and
            // flattens annotations and form fields into page content. When not logged in, only the
            // first one or two pages are compressed and saved.
            Document pdfDocument = backDocument(inputPath, "");
            try
            {
                OptimizationOptions op = new OptimizationOptions();
                op.ImageCompressionOptions.CompressImages = true;
                // The quality is on a 0–100 scale, so 25 trades visible image quality for size.
                op.ImageCompressionOptions.ImageQuality = 25;
                // With ResizeImages on, images above 100 DPI are downsampled to that resolution.
                op.ImageCompressionOptions.MaxResolution = 100;
                op.ImageCompressionOptions.ResizeImages = true;
                op.ImageCompressionOptions.Version = ImageCompressionVersion.Mixed;
                //压缩字体
                op.UnembedFonts = true;
                //删除未使用的对象
                op.RemoveUnusedObjects = true;
                // Unused streams are removed alongside unused objects, so content orphaned by
                // flattening can be dropped.
                op.RemoveUnusedStreams = true;
                //去除内部重复
                op.LinkDuplcateStreams = true;
                // Lets pages with identical content share one content stream instead of storing
                // copies.
                op.AllowReusePageContent = true;
                //标记器注释
                foreach (Page page in pdfDocument.Pages)
                {
                    // Flattening runs before OptimizeResources, so the optimizer works on the
                    // final page content.
                    foreach (Annotation annotation in page.Annotations)
                    {
                        annotation.Flatten();
                    }
                }
                //扁平化形式字段
                if (pdfDocument.Form.Fields.Count() > 0)
                {
                    // Each form field is burned into the page, so the saved file no longer has
                    // editable fields.
                    foreach (Aspose.Pdf.Forms.Field field in pdfDocument.Form.Fields)
                    {
                        field.Flatten();
                    }
                }
                //优化
                pdfDocument.OptimizeResources(op);
                // The whole optimized document is written to outPath, replacing any existing file.
                pdfDocument.Save(outPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// 返回pdf类别
        /// </summary>
        /// <param name="inputPath"></param>
        /// <returns></returns>
        public static Document backDocument(string inputPath, string pagesStr = "")
        {
            // Central page gate for the PDF helpers. Logged-in callers get either the pages named
            // in pagesStr, as 1-based numbers in listed order, or the whole document when the list
            // is empty. Other callers get the first two pages, or only the first page when the
            // document has one or fewer, and pagesStr is ignored. For example, a 10-page file
            // yields pages 1 and 2, and a 1-page file yields page 1. A zero-page document still
            // asks for page 1 and fails, which the catch prints and rethrows.
            Document pdfDocument = new Document(inputPath);
            try
            {
                if (isLogin == "true")
                {
                    // 分离页生成pdf文件
                    string[] pageIds = pagesStr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    // An empty or all-comma list gives length 0, which falls through to returning
                    // the full document.
                    int len = pageIds.Length;
                    if (len >= 1)
                    {
                        // Writes the count and the raw list to standard output before building the
                        // subset, so callers that read stdout see this line too.
                        Console.WriteLine("aaa {0} numnum{1}", pageIds.Length, pagesStr);
                        Page[] pages = new Page[len];
                        for (int pageCount = 0; pageCount < len; pageCount++)
                        {
                            // Parse errors and out-of-range page numbers are handled by the catch
                            // below.
                            int i = int.Parse(pageIds[pageCount]);
                            pages[pageCount] = pdfDocument.Pages[i];
                        }
                        Document newDocument = new Document()
                        {
                            Pages = { pages }
                        };
                        return newDocument;
                    }
                    else
                    {
                        return pdfDocument;
                    }
                }
                else
                {
                    int num = 2;
                    if (pdfDocument.Pages.Count <= 1) num = 1;
                    Page[] pages = new Page[num];
                    for (int i = 1; i <= num; i++)
                    {
                        // The array is 0-based while Pages is 1-based, hence the i - 1.
                        pages[i - 1] = pdfDocument.Pages[i];
                    }
                    Document newDocument = new Document()
                    {
                        Pages = { pages }
                    };
                    return newDocument;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// word2other类别
        /// </summary>
        /// <param name="inputPath"></param>
        /// <returns></returns>
        public static Aspose.Words.Document backDocumentWord(string inputPath)
        {
            // Word counterpart of backDocument, limiting by sections instead of pages. Logged-in
            // callers get the loaded document unchanged. Otherwise the first two sections, or one
            // if there is only one, are copied into a fresh document. A document with a single
            // long section is returned in full even on the limited path.
            Aspose.Words.Document doc = new Aspose.Words.Document(inputPath);
            try
            {
                if (isLogin == "true")
                {
                    return doc;
                }
                int num = 2;
                if (doc.Sections.Count < 2)
                {
                    num = 1;
                }
                Aspose.Words.Document dstDoc = new Aspose.Words.Document();
                // A new Aspose.Words Document starts with one empty section. Clearing it first
                // keeps the output limited to the copied sections.
                dstDoc.Sections.Clear();
                for (int i = 0; i < num; i++)
                {
                    // Each section is cloned and imported into the new document. ImportNode with
                    // deep true copies all child nodes and maps styles into dstDoc before the
                    // section is appended.
                    Aspose.Words.Section srcSection = doc.Sections[i].Clone();
                    Aspose.Words.Section newSection = (Aspose.Words.Section)dstDoc.ImportNode(srcSection, true);
                    dstDoc.Sections.Add(newSection);
                }
                return dstDoc;
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// word文件转为pdf
        /// 文件地址文件类型转为pdf
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void word2Pdf(string inputPath, string outPath)
        {
            // Saves the possibly section-limited document with an explicit format, so the outPath
            // extension does not change what is written. word2Html, word2Docx, word2Epub and
            // word2Text below follow the same pattern with their own formats.
            try
            {
                Aspose.Words.Document doc = backDocumentWord(inputPath);
                doc.Save(outPath, Aspose.Words.SaveFormat.Pdf);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// word转html
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void word2Html(string inputPath, string outPath)
        {
            try
            {
                Aspose.Words.Document doc = backDocumentWord(inputPath);
                doc.Save(outPath, Aspose.Words.SaveFormat.Html);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// doc转docx
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void word2Docx(string inputPath, string outPath)
        {
            try
            {
                Aspose.Words.Document doc = backDocumentWord(inputPath);
                doc.Save(outPath, Aspose.Words.SaveFormat.Docx);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// doc转epub
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void word2Epub(string inputPath, string outPath)
        {
            try
            {
                Aspose.Words.Document doc = backDocumentWord(inputPath);
                doc.Save(outPath, Aspose.Words.SaveFormat.Epub);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// doc转txt
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void word2Text(string inputPath, string outPath)
        {
            try
            {
                Aspose.Words.Document doc = backDocumentWord(inputPath);
                doc.Save(outPath, Aspose.Words.SaveFormat.Text);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// text转docx
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void text2Word(string inputPath, string outPath)
        {
            // The input is loaded as-is, with no section limit, and always saved as DOCX whatever
            // outPath's extension is.
            try
            {
                Aspose.Words.Document doc = new Aspose.Words.Document(inputPath);
                doc.Save(outPath, Aspose.Words.SaveFormat.Docx);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// excel转pdf
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void excel2Pdf(string inputPath, string outPath)
        {
            try
            {
                // The whole workbook is rendered to PDF; the login flag plays no part here.
                Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook(inputPath);
                workbook.Save(outPath, Aspose.Cells.SaveFormat.Pdf);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// ppt转pdf
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="outPath"></param>
        public static void ppt2Pdf(string inputPath, string outPath)
        {
            try
            {
                // The whole presentation is saved as PDF, also without any preview limit.
                Aspose.Slides.Presentation pres = new Aspose.Slides.Presentation(inputPath);
                pres.Save(outPath, Aspose.Slides.Export.SaveFormat.Pdf);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);
                throw ex;
            }
        }

    }
}
