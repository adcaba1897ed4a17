// Stand-in for Aspose.Words, which no registry here serves: only the members that src/Program.cs calls.
// NPOI reads and writes docx (sections, protection); LibreOffice (see Office.cs) turns other Word
// formats into docx and writes PDF, HTML, EPUB and text.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.XWPF.UserModel;

namespace Aspose.Words
{
    public class License : StandInLicense
    {
    }

    public enum SaveFormat
    {
        Docx,
        Pdf,
        Html,
        Epub,
        Text
    }

    public enum ProtectionType
    {
        ReadOnly
    }

    /// <summary>The body's paragraphs and tables up to and including the one that ends the section.</summary>
    public class Section
    {
        internal readonly Document Owner;
        internal readonly List<object> Items = new List<object>();
        internal readonly List<DocumentBodyItemChoiceType> Names = new List<DocumentBodyItemChoiceType>();

        internal Section(Document owner)
        {
            Owner = owner;
        }

        public Section Clone()
        {
            return CopyTo(Owner);
        }

        internal Section CopyTo(Document owner)
        {
            Section copy = new Section(owner);
            copy.Items.AddRange(Items);
            copy.Names.AddRange(Names);
            return copy;
        }
    }

    public class Document
    {
        private XWPFDocument docx;

        public Document()
        {
        }

        public Document(string path)
        {
            string extension = Path.GetExtension(path).ToLower();
            byte[] data = File.ReadAllBytes(path);
            docx = new XWPFDocument(new MemoryStream(extension == ".docx" ? data : Office.ToBytes(data, extension, "docx")));
            CT_Body body = docx.Document.body;
            Section section = new Section(this);
            for (int i = 0; i < body.Items.Count; i++)
            {
                section.Items.Add(body.Items[i]);
                section.Names.Add(body.ItemsElementName[i]);
                // A paragraph that holds section properties ends its section.
                if (body.Items[i] is CT_P paragraph && paragraph.pPr?.sectPr != null)
                {
                    Sections.Add(section);
                    section = new Section(this);
                }
            }
            Sections.Add(section);
        }

        public List<Section> Sections { get; } = new List<Section>();

        /// <summary>A new document takes the styles and parts of the document its first imported section comes from.</summary>
        public Section ImportNode(Section section, bool isImportChildren)
        {
            docx ??= section.Owner.docx;
            return section.CopyTo(this);
        }

        public void Protect(ProtectionType type, string password)
        {
            docx.EnforceReadonlyProtection(password, NPOI.POIFS.Crypt.HashAlgorithm.sha512);
        }

        /// <summary>Removes the protection when the password matches; a wrong one leaves it in place.</summary>
        public void Unprotect(string password)
        {
            if (docx.ValidateProtectionPassword(password))
            {
                docx.RemoveProtectionEnforcement();
            }
        }

        public void Save(string path)
        {
            Save(path, SaveFormat.Docx);
        }

        public void Save(string path, SaveFormat format)
        {
            XWPFDocument target = docx ?? new XWPFDocument();
            CT_Body body = target.Document.body;
            body.Items = new ArrayList(Sections.SelectMany(section => section.Items).ToList());
            body.ItemsElementName = Sections.SelectMany(section => section.Names).ToList();
            // When the last section kept ends at a section break, that break's properties become the body's.
            if (Sections.LastOrDefault()?.Items.LastOrDefault() is CT_P last && last.pPr?.sectPr != null)
            {
                body.sectPr = last.pPr.sectPr;
                last.pPr.sectPr = null;
            }
            MemoryStream stream = new MemoryStream();
            target.Write(stream);
            if (format == SaveFormat.Docx)
            {
                File.WriteAllBytes(path, stream.ToArray());
            }
            else
            {
                Office.Convert(stream.ToArray(), ".docx", format == SaveFormat.Text ? "txt:Text (encoded):UTF8" : format.ToString().ToLower(), path);
            }
        }
    }
}
