// Stand-in for Aspose.Slides, which no registry here serves: only the members that src/Program.cs
// calls. LibreOffice (see Office.cs) turns the presentation into PDF.
using System.IO;

namespace Aspose.Slides
{
    public class Presentation
    {
        private readonly string path;

        public Presentation(string path)
        {
            this.path = path;
        }

        public void Save(string path, Export.SaveFormat format)
        {
            Office.Convert(File.ReadAllBytes(this.path), Path.GetExtension(this.path), "pdf", path);
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pdf
    }
}
