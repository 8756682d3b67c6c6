/*
 * Specializes the SVG graph for bit rates by overriding three text hooks of SvgGraph: the series
 * legend, the y axis title and the y tick labels; the constructor passes every argument to the
 * base unchanged.
 */
using System;
using System.Globalization;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// An SVG graph of a bit rate: legend and y ticks read as bps, kbps, Mbps.
    /// </summary>
    public class BpsSvgGraph : SvgGraph
    {
        public BpsSvgGraph(Context context, int width, int heigth, IMeasurableType series1, IMeasurableType series2,
            string series1Id, string series2Id, string legendY, string title, Type graphType, string valueType)
            : base(context, width, heigth, series1, series2, series1Id, series2Id, legendY, title, graphType, valueType)
        {
        }

        protected override string GetSeriesLegend(IMeasurableType val)
        {
            // A null series shows "N/A"; otherwise the value is cast to long, dropping its
            // fraction, formatted by Utils.BpsToString and followed by the value type, e.g.
            // "(Average)".
            return val.IsNull ? "N/A" : Utils.BpsToString((long)val.Value) + " (" + ValueType + ")";
        }

        protected override string GetYTelvonexTitle()
        {
            return string.Empty;
        }

        protected override string GetYTelvonexTickImage(double val)
        {
            return Utils.BpsToString((long)val).ToString(CultureInfo.InvariantCulture);
        }
    }
}
