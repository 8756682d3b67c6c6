/*
 * Renders a two-line chart into a temporary PNG file for the PDF. Each read of ImagePath builds a
 * new chart from the base Graph's title, Y limits and two series, saves it under a name from
 * context.MakeTempFileName, and returns that path. Both series are cast to SampledMeasurableType
 * for their points. If plotting a series fails, its legend shows "no values." instead.
 */
using Telvonex.Aiv.Windows.DataAchiever;
using Telvonex.Aiv.Windows.PdfGenerator.Utils;
using System;
using System.Web.UI.DataVisualization.Charting;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class MsGraph : Graph
    {
        /// <summary>
        /// Kept to create a new temporary file name each time ImagePath is read.
        /// </summary>
        private readonly Context context;

        public MsGraph(Context context, int width, int height, IMeasurableType series1, IMeasurableType series2, String series1Id, String series2Id, String legendY, String title, Type graphType) : base(context, width, height, series1, series2, series1Id, series2Id, legendY, title, graphType, "Maximum"){
            this.context = context;
        }

        public override string MimeType
        {
            get
            {
                return "image/png";
            }
        }

        /// <summary>
        /// Nothing is cached, so every read builds, renders and saves the chart again.
        /// </summary>
        public override string ImagePath
        {
            get
            {
                Chart c = new Chart();          
                ChartArea ca = new ChartArea();
                Legend l = new Legend();
                Series s1 = new Series();              
                Series s2 = new Series();

                // The series and the legend refer to the area and the legend by these names, which
                // is what ties the parts of the chart together.
                ca.Name = "chart_area";
                l.Name = "legend";
                s1.Name = "s1";
                s2.Name = "s2";

                // Both telvonex limits come from the base class, so points outside that range are
                // cut off rather than rescaling the telvonex.
                ca.TelvonexY.Maximum = Ymax;
                ca.TelvonexY.Minimum = Ymin;
                c.ChartAreas.Add(ca);
                c.Legends.Add(l);
                c.Width = 314;
                c.Height = 257;
                c.Titles.Add(new Title(Title));

                /* Configure the series */
                s1.ChartArea = ca.Name;
                s1.ChartType = SeriesChartType.Line;
                s1.Font = new System.Drawing.Font("Verdana", 6);
                s1.Legend = l.Name;
               
                // If Series1 is not a SampledMeasurableType, the cast throws. The catch below
                // handles it if ExceptionExtensions.IsNotFatal accepts the exception. Points added
                // before a failure stay in the series.
                try
                {
                    s1.LegendText = Series1Id;
                    foreach (Tuple<float, float> measurement in ((SampledMeasurableType)this.Series1).Samples)
                    {
                        // Item1 becomes the X value and Item2 the Y value. For points taken from
                        // Sample, X is the time.
                        s1.Points.Add(new DataPoint(measurement.Item1, measurement.Item2));
                    }
                }
                catch (System.Exception e) when (ExceptionExtensions.IsNotFatal(e))
                {
                    s1.LegendText = Series1Id + " no values.";
                }

                s2.ChartArea = ca.Name;
                s2.ChartType = SeriesChartType.Line;
                s2.Font = new System.Drawing.Font("Verdana", 6);
                s2.Legend = l.Name;
                // The second series gets the same handling, so a failure in one series does not
                // affect the other.
                try
                {
                    s2.LegendText = Series2Id;
                    foreach (Tuple<float, float> measurement in ((SampledMeasurableType)this.Series2).Samples)
                    {
                        s2.Points.Add(new DataPoint(measurement.Item1, measurement.Item2));
                    }
                }
                catch (System.Exception e) when (ExceptionExtensions.IsNotFatal(e))
                {
                    s2.LegendText = Series2Id + " no values.";
                }

                c.Series.Add(s1);
                c.Series.Add(s2);
                

                /* Save the chart */
                string filestr = context.MakeTempFileName(".png");
                // The PNG is written to disk, and the caller gets the path rather than the image
                // bytes.
                c.SaveImage(filestr, ChartImageFormat.Png);
                return filestr;

            }
        }
    }
}
