/*
 * Renders a report to HTML and converts it to a PDF that is returned in memory. The PDF conversion
 * runs on one long-lived background thread. Callers and that thread share the static generator and
 * resource fields and hand off work through two AutoResetEvents: Send wakes the worker, and
 * Receive wakes the waiting caller. The lock in GenerateReportAsync lets one request at a time use
 * that handshake. After conversion, the caller reads the PDF and then lets the resource manager
 * remove the temporary files.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Aiv.Windows.Facades;
    using Telvonex.Aiv.Windows.PdfGenerator.PageObjects;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using PDFGenerator_Intermediate;

    [SingleInstance]
    public class AivPdfGenerator : IAivPdfGenerator
    {
        private static readonly AutoResetEvent SendReportWaitHandle = new AutoResetEvent(false);
        private static readonly AutoResetEvent ReceiveReportWaitHandle = new AutoResetEvent(false);
        private static readonly object ReportRequestLock = new object();
        private static Thread pdfGenerationThread = null;
        private static PDFGeneratorInterface activeGeneratorInstance = null;
        private static ReportResourceManager currentReportResources = null;

        public AivPdfGenerator()
        {
            // The worker is created only when no thread has been started yet, so later instances
            // reuse the running one.
            if (pdfGenerationThread == null)
            {
                pdfGenerationThread = new Thread(() =>
                {
                    while (true)
                    {
                        // Each Set on the Send handle releases one wait; a wake with no active
                        // instance just loops back to waiting.
                        SendReportWaitHandle.WaitOne();
                        if (activeGeneratorInstance != null)
                        {
                            Log.Debug("Generating PDF report\nHTML Source: {0}\nPDF Destination:{1}", currentReportResources.HtmlFilePath, currentReportResources.PdfFilePath);
                            try
                            {
                                activeGeneratorInstance.Generate(currentReportResources.HtmlFilePath, currentReportResources.PdfFilePath, OnProgressCallback, OnWarningCallback, OnErrorCallback);
                                Log.Debug("Generate returned");
                            }
                            catch (Exception ex)
                            {
                                Log.Error("ERROR IN PDF GEN: " + ex);
                            }
                            finally
                            {
                                // Runs even when Generate throws, so the caller blocked on the
                                // Receive handle is always released and the next request starts
                                // with a null instance.
                                activeGeneratorInstance.Dispose();
                                activeGeneratorInstance = null;
                                ReceiveReportWaitHandle.Set();
                            }
                        }
                    }
                });
                // A background thread does not keep the process alive when the application exits.
                pdfGenerationThread.IsBackground = true;
                pdfGenerationThread.Start();
            }
        }

        public Task<MemoryStream> GenerateReportAsync(Report report, ReportResourceManager reportResources, ISystemInformation systemInfo)
        {
            // Removing old outputs first means a PDF found later was written by this run; missing
            // paths are ignored.
            FileUtils.Delete(reportResources.PdfFilePath);
            FileUtils.Delete(reportResources.HtmlFilePath);

            // Render returns its context even when HTML creation fails, so context.CleanUp below
            // always has an object.
            Context context = HtmlBuilder.Render(report, reportResources.HtmlFilePath, systemInfo);

            // Both statics must be assigned before Set, because the worker reads them as soon as
            // it wakes. Callers are serialized so a second caller cannot overwrite them.
            lock (ReportRequestLock)
            {
                activeGeneratorInstance = new PDFGeneratorInterface();
                currentReportResources = reportResources;
                SendReportWaitHandle.Set();
                ReceiveReportWaitHandle.WaitOne();
            }

            // Called only after the worker has signalled, so the generator is done with whatever
            // the context produced.
            context.CleanUp();

            MemoryStream stream = new MemoryStream();
            // FileMode.Open throws if the generator produced no PDF at the path.
            using (FileStream fileStream = new FileStream(reportResources.PdfFilePath, FileMode.Open, FileAccess.Read))
            {
                fileStream.CopyTo(stream);
            }

            // Must follow the copy, because CleanUp can delete the whole temporary tree, PDF
            // included; after CopyTo the stream's Position is at its end.
            reportResources.CleanUp();

            // All work above is synchronous, so the returned task is already complete.
            return Task.FromResult(stream);
        }

        /// <summary>
        /// The generator reports errors, warnings and progress through these callbacks; they only
        /// log and never stop the worker from signalling completion.
        /// </summary>
        static void OnErrorCallback(string msg)
        {
            Log.Error("ERROR IN PDF GEN: " + msg);
        }
 
        void OnWarningCallback(string msg)
        {
            Log.Warn("WARNING IN PDF GEN: " + msg);
        }    

        void OnProgressCallback(int progress)
        {
            Log.Info("PROGRESS REPORTED : {0}", progress);
        }
    }
}
