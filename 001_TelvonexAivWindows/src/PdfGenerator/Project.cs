using System.IO;

namespace Telvonex.Aiv.Windows.PdfGenerator
{
    /// <summary>
    /// Manager for Project resources
    /// </summary>
    public class Project : ResourceManager
    {
        /// <summary>
        /// These segments are relative to the root and joined by Loc. Result holds the PDF and the
        /// XML shared with other generators, and Source holds the HTML input.
        /// </summary>
        private readonly string[] htmlFile = { "Source", "html", "report.html" };
        private readonly string[] pdfFile = { "Result", "aiv_report.pdf" };
        private readonly string[] xmlFile = { "Result", "report.xml" };
        private readonly string[] sourceDir = { "Source"};
        private readonly string[] resultDir = { "Result" };
        /// <summary>
        /// This resolves inside Source, so the file exists only if the bundled or copied resources
        /// include it.
        /// </summary>
        private readonly string[] testReportSuccessExampleXml = { "Source", "test", "test_report_success.xml" };

        /// <summary>
        /// Default type of ResourceManager
        /// </summary>
        public Project() : base("Project")
        {
            // The base constructor runs first, so the root is set and any resources are copied
            // before ResultDir is resolved and created here.
            FileUtils.InitializeDirectories(true, ResultDir);
        }
        /// <summary>
        /// Instantiates a ResourceManager of type "Project" at a custom root location
        /// </summary>
        /// <param name="rootDir"></param>
        /// <param name="overwrite">Set to true to overwrite resource files at the rootDir</param>
        public Project(string rootDir, bool overwrite) : base(rootDir, overwrite, "Project")
        {
            FileUtils.InitializeDirectories(true, ResultDir);
        }
        /// <summary>
        /// Instantiates a ResourceManager of a custom type from a custom root location.
        /// </summary>
        /// <param name="rootDir"></param>
        /// <param name="overwrite">Set to true to overwrite resource files at the rootDir</param>
        /// <param name="projectSrcPath"></param>
        public Project(string rootDir, bool overwrite, params string[] projectSrcPath) : base(rootDir, overwrite, projectSrcPath)
        {
            // projectSrcPath selects which bundled subfolder is copied into rootDir when overwrite
            // is true.
            FileUtils.InitializeDirectories(true, ResultDir);
        }

        /// <summary>
        /// Path to the Generated Html File
        /// </summary>
        public string HtmlFilePath => Loc(htmlFile);

        /// <summary>
        /// Path to the Generated Pdf File
        /// </summary>
        public string PdfFilePath => Loc(pdfFile);

        /// <summary>
        /// Path to the input directory relevant for PDF generation
        /// </summary>
        public string SourceDir => Loc(sourceDir);

        /// <summary>
        /// Path to the output directory relevant for PDF generation
        /// </summary>
        public string ResultDir => Loc(resultDir);

        /// <summary>
        /// Path to the XML file that concludes all Test Results. This is a common input for both the PdfGenerator and the JUnitXmlGenerator.
        /// </summary>
        public string XmlFile => Loc(xmlFile);
        /// <summary>
        /// Path to an example file with a successful Report
        /// </summary>
        public string TestReportSuccessXML => Loc(testReportSuccessExampleXml);
    }
}
