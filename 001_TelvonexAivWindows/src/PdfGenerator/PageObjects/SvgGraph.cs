/*
 * Draws a chart of two time-based series as an SVG file and hands back the file's path through
 * ImagePath. Reading ImagePath first runs Layout, which fills the scale and offset fields from the
 * base's value range and the margins, and then builds the XML tree. Xp and Yp turn data values
 * into pixels from those fields, so nothing may be drawn before Layout. The header with title,
 * series names and values is always drawn. Axes, series lines, limit line and warning marks appear
 * only when HasData; otherwise a centred message takes their place, and overriding the virtual
 * methods changes legend text, y-axis title and tick labels.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml.Linq;
using Telvonex.Aiv.Windows.PdfGenerator.PageObjects;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class SvgGraph : Graph
    {
        /// <summary>
        /// Series 1 and its legend line use the Color376C hex value and series 2 uses Color299C,
        /// but the style strings in GenerateHeader and GenerateGraphArea repeat those hex codes
        /// literally, so editing a constant here does not recolor them; Color185C is read for the
        /// limit line and the warning marks.
        /// </summary>
        private const string Color376C = "#8DC63F";
        private const string Color299C = "#009DDC";
        private const string Color2592C = "#812990";
        private const string Color185C = "#FF0033";
        private const string CurrentColor = Color376C;
        private const string LowLightColor = Color299C;

        private const string NormalStyle = "font-style:normal;fill:#000000;fill-opacity:1;font-family:Verdana;-inkscape-font-specification:Verdana;font-size:7.5px;font-stretch:normal;font-variant:normal;font-weight:normal;letter-spacing:0px;line-height:125%;stroke-linecap:butt;stroke-linejoin:miter;stroke:none;stroke-opacity:1;stroke-width:1px;word-spacing:0px;";
        private const string H6Style = "font-style:normal;fill:#000000;fill-opacity:1;font-family:Verdana;-inkscape-font-specification:'Verdana, Bold';font-size:7.5px;font-stretch:normal;font-variant:normal;font-weight:bold;letter-spacing:0px;line-height:125%;stroke-linecap:butt;stroke-linejoin:miter;stroke:none;stroke-opacity:1;stroke-width:1px;text-align:start;text-anchor:start;word-spacing:0px;writing-mode:lr-tb;";

        private const string NoDataAvailable = "No Data Available";
        private const string NotApplicableForNas = "This test is not applicable on network-attached storage devices (NAS).";

        /// <summary>
        /// Pixel width kept free at the right end of the x-axis for the "Time (min:sec)" label;
        /// GenerateXTelvonex places that label at Width minus this value and stops tick labels
        /// before it.
        /// </summary>
        private const double XTelvonexTitleSize = 65;

        private readonly Context context;

        /// <summary>
        /// Pixels per data unit (sx, sy) and pixel offsets (dx, dy); only Layout sets them and
        /// Xp/Yp read them, so they hold zero until ImagePath has run Layout.
        /// </summary>
        private double sx;
        private double sy; // scale x, scale y
        private double dy;
        private double dx; // delta y, Delta x

        /// <summary>
        /// Space above the plot kept for the header; Layout subtracts it from the height available
        /// to the y range, and GenerateNoDataExplanation uses it to centre its message below the
        /// header.
        /// </summary>
        private readonly double gayoffset = 100; //GraphAreaYOffset

        /// <summary>
        /// Sets the default margins and tick counts; being public, they can be changed after
        /// construction as long as that happens before ImagePath is read, since Layout and the
        /// generators read them then.
        /// </summary>
        public SvgGraph(
            Context context,
            int width,
            int heigth,
            IMeasurableType series1,
            IMeasurableType series2,
            string series1Id,
            string series2Id,
            string legendY,
            string title,
            Type graphType,
            string valueType) :

            base(context, width, heigth, series1, series2, series1Id, series2Id, legendY, title, graphType, valueType)
        {
            this.context = context;
            Xmin = 0;
            gayoffset = 25; //GraphAreaYOffset because we move it 25 points from "top of graphics" with a translate, se "GenerateGraphArea()"
            MarginBottom = 30;
            MarginTop = 10;
            MarginLeft = 50;
            MarginRight = 40;
            XTics = 6;
            YTics = 5;
        }

        public double MarginTop { get; set; }
        public double MarginBottom { get; set; }
        public double MarginLeft { get; set; }
        public double MarginRight { get; set; }
        public int XTics { get; set; }
        public int YTics { get; set; }

        /// <summary>
        /// Each read redoes Layout, regenerates the whole SVG and saves it under a name from
        /// context.MakeTempFileName, returning that path; the order matters because GenerateGraph's
        /// coordinates come from the fields Layout sets.
        /// </summary>
        public override string ImagePath
        {
            get
            {
                Layout();

                var path = context.MakeTempFileName(".svg");
                GenerateGraph().Save(path);
                return path;
            }
        }

        /// <summary>
        /// Builds the value text shown right of each legend line: a missing value gives "N/A",
        /// otherwise up to three significant digits in invariant culture, the unit and the value
        /// type in parentheses, e.g. 12.345 with unit "ms" and value type "avg" gives "12.3 ms
        /// (avg)". A "%" unit is attached without a space, as in "45.6% (avg)", and a null unit
        /// adds nothing.
        /// </summary>
        protected virtual string GetSeriesLegend(IMeasurableType val)
        {
            if (val.IsNull)
            {
                return "N/A";
            }

            var unit = val.Unit;
            if (unit != null && !unit.Equals("%", StringComparison.Ordinal))
            {
                unit = " " + unit;
            }
            return val.Value.ToString("g3", CultureInfo.InvariantCulture) + unit + " (" + ValueType + ")";
        }

        /// <summary>
        /// The y-axis title comes from Series1's unit only, e.g. "(MB/s)"; Series2's unit is not
        /// consulted, and a blank unit gives an empty title.
        /// </summary>
        protected virtual string GetYTelvonexTitle()
        {
            if (!string.IsNullOrWhiteSpace(Series1.Unit))
            {
                return "(" + Series1.Unit + ")";
            }
            return string.Empty;
        }

        /// <summary>
        /// Tick labels use up to three significant digits, so 1234.5 prints as "1.23E+03".
        /// </summary>
        protected virtual string GetYTelvonexTickImage(double val)
        {
            return val.ToString("g3", CultureInfo.InvariantCulture);
        }

        private void Layout()
        {
            SetMaxMin();
            // With Width 400 the plot is 400 - 50 - 40 = 310 pixels wide, so a 0 to 60 s range
            // gives about 5.17 pixels per second and x = 60 lands at pixel 360, which is Width
            // minus MarginRight.
            sx = (Width - MarginLeft - MarginRight) / (Xmax - Xmin);
            // Height loses the header offset and both margins: with Height 200 a 0 to 100 range
            // gives sy = 135 / 100 = 1.35, so Ymin sits at dy = 170 and Ymax at 35, just below the
            // header and top margin.
            sy = (Height - gayoffset - MarginTop - MarginBottom) / (Ymax - Ymin);

            dy = Height - MarginBottom;
            dx = MarginLeft;
            return;
        }

        private XElement GenerateGraph()
        {
            // The header is always present; with no data the axes, series and limit are replaced
            // by one centred message.
            var root = CreateRootSvgElement(Width, Height);
            root.Add(GenerateHeader(),
                HasData ? GenerateGraphArea() : GenerateNoDataExplanation());
            return root;
        }

        /// <summary>
        /// Puts the same coordinates on both the text and its tspan, and xml:space="preserve" keeps
        /// the spaces inside the string as given.
        /// </summary>
        private XElement Txt(string txt, double x, double y, string style)
        {
            return new XElement(Svg + "text",
                        new XAttribute("x", x),
                        new XAttribute("y", y),
                        new XAttribute("style", style),
                        new XAttribute(Xml + "space", "preserve"),
                        new XElement(Svg + "tspan",
                        new XAttribute("y", y),
                        new XAttribute("x", x),
                        txt));
        }

        private XElement GenPath(string pathData, string style)
        {
            return new XElement(Svg + "path", new XAttribute("d", pathData), new XAttribute("style", style));
        }

        /// <summary>
        /// Fixed pixel positions form the legend: title at (5, 8), a short line from x 125 to about
        /// 144 at y 13 and 23 in each series color, the series names at x 150 and their values at x
        /// 195; the warning marks from GenerateGraphArea go at x 116, just left of these lines.
        /// </summary>
        private XElement GenerateHeader()
        {
            var s1Text = GetSeriesLegend(Series1);
            var s2Text = GetSeriesLegend(Series2);
            return
                new XElement(Svg + "g",
                    Txt(Title, 5, 8, H6Style),
                    Txt(Series1Id, 150, 15, NormalStyle),
                    Txt(Series2Id, 150, 25, NormalStyle),

                    GenPath(@"m 125,13 c 18.92857,0 18.92857,0 18.92857,0", @"fill:none;fill-rule:evenodd;stroke:#8DC63F;stroke-dasharray:none;stroke-dashoffset:0;stroke-linecap:butt;stroke-linejoin:miter;stroke-miterlimit:4;stroke-opacity:1;stroke-width:2;"), // created by inkscape
                    GenPath(@"m 125,23 c 18.92857,0 18.92857,0 18.92857,0", @"fill:none;fill-rule:evenodd;stroke:#009DDC;stroke-dasharray:none;stroke-dashoffset:0;stroke-linecap:butt;stroke-linejoin:miter;stroke-miterlimit:4;stroke-opacity:1;stroke-width:2;"), // created by inkscape

                    Txt(s1Text, 195, 15, NormalStyle + "font-style:oblique;"),
                    Txt(s2Text, 195, 25, NormalStyle + "font-style:oblique;"));
        }

        private XElement GenerateXTelvonex()
        {
            // Time labels sit 15 pixels below the plot's bottom edge.
            var baseline = Height - MarginBottom + 15;
            XElement xTelvonex = new XElement(Svg + "g");
            // With Xmax 300 s and XTics 6 the step is 50 s, giving labels 00:00, 00:50, 01:40,
            // 02:30 and so on until the next label would reach the axis title.
            float step = (Xmax - Xmin) / XTics;
            // Ticks stop before they reach the telvonex title at Width - XTelvonexTitleSize, so
            // the last tick can fall short of Xmax.
            for (double x = Xmin; Xp(x) < Width - XTelvonexTitleSize; x += step) // stop when we overlap with the telvonex title
            {
                // Only the minutes and seconds parts of the time are printed, so 3660 s is shown
                // as 01:00 because the hour is dropped.
                TimeSpan ts = TimeSpan.FromSeconds(x);
                var xValue = Txt(
                    string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds),
                    Xp(x), baseline, NormalStyle + ";text-anchor:middle;");
                xTelvonex.Add(xValue);
            }
            var xName = Txt("Time (min:sec)", Width - XTelvonexTitleSize, baseline, NormalStyle);
            xTelvonex.Add(xName);
            // Point lists are formatted with Nfi so the decimal separator is a dot whatever the
            // current culture; a comma separator would run into the comma between x and y.
            var polylinePoints = string.Format(Nfi, "{0},{1} {2},{3}", Xp(Xmin), Yp(0), Xp(Xmax), Yp(0));
            if (Ymin <= 0)
            {
                // only add if it can be "seen"
                xTelvonex.Add(new XElement(Svg + "polyline", new XAttribute("points", polylinePoints),
                new XAttribute("style", "fill:none;fill-rule:evenodd;stroke:#000000;stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1;stroke-width:1.00319731px;")));
            }
            return xTelvonex;
        }

        private XElement GenerateYTelvonex()
        {
            // Tick labels are right-aligned with text-anchor:end, so they end 5 pixels left of the
            // plot.
            var telvonexTicXPosition = MarginLeft - 5; // 'left of' the y-telvonex
            XElement yTelvonex = new XElement(Svg + "g");
            var titleYTelvonex = GetYTelvonexTitle();

            // With Ymin 0, Ymax 100 and YTics 5 the labels are 0, 20, 40, 60, 80 and 100; because
            // the float step is added repeatedly, rounding can push the last y just past Ymax, in
            // which case the top label is not drawn.
            float step = (Ymax - Ymin) / YTics;
            for (double y = Ymin; y <= Ymax; y += step)
            {
                var yText = Txt(GetYTelvonexTickImage(y), telvonexTicXPosition, Yp(y), NormalStyle + ";text-anchor:end;");
                yTelvonex.Add(yText);
            }
            // The axis title sits 15 pixels left of and above the top of the y-axis.
            var yName = Txt(titleYTelvonex, Xp(Xmin) - 15, Yp(Ymax) - 15, NormalStyle);
            yTelvonex.Add(yName);
            // The y-telvonex is drawn at data x = 0, which sits on the left margin only because
            // the constructor sets Xmin to 0.
            yTelvonex.Add(new XElement(Svg + "polyline",
                new XAttribute("points", string.Format(Nfi, "{0},{1} {2},{3}", Xp(0), Yp(Ymin), Xp(0), Yp(Ymax))),
                new XAttribute("style", "fill:none;fill-rule:evenodd;stroke:#000000;stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1;stroke-width:1.00319731px;")));
            return yTelvonex;
        }

        /// <summary>
        /// Only a SampledMeasurableType produces a line, joining its samples in order with Item1 as
        /// seconds on the x-axis and Item2 as the value; any other type, or an exception accepted
        /// by IsNotFatal, yields null, which XElement ignores as content, so the series is simply
        /// not drawn.
        /// </summary>
        private XElement DrawSeries(IMeasurableType seriesInput, string style)
        {
            try
            {
                if (seriesInput is SampledMeasurableType)
                {
                    var series = (SampledMeasurableType)seriesInput;
                    StringBuilder sb = new StringBuilder();
                    foreach (var sample in series.Samples)
                    {
                        sb.Append(string.Format(Nfi, "{0},{1} ", Xp(sample.Item1), Yp(sample.Item2)));
                    }
                    return new XElement(Svg + "polyline", new XAttribute("points", sb.ToString()), new XAttribute("style", style));
                }
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
            }

            return null;
        }

        /// <summary>
        /// Maps seconds to a pixel column: MarginLeft plus sx times the distance from Xmin.
        /// </summary>
        private double Xp(double x)
        {
            return ((sx * (x - Xmin)) + dx); // translate into svg image
        }

        /// <summary>
        /// Subtracts y from Ymin because SVG y grows downward: Ymin maps to dy, the bottom of the
        /// plot, and larger values move up.
        /// </summary>
        private double Yp(double y)
        {
            return (sy * (Ymin - y)) + dy; // translate into svg image
        }

        private static readonly NumberFormatInfo Nfi = new NumberFormatInfo() { NumberDecimalSeparator = "." };

        /// <summary>
        /// The message is centred horizontally and halfway between the header offset and the
        /// bottom, e.g. y = 112.5 for Height 200; Storage graphs state that the test does not apply
        /// to NAS, and any other type says no data is available.
        /// </summary>
        private XElement GenerateNoDataExplanation()
        {
            var x = Width / 2;
            var y = (Height + gayoffset) / 2;
            if (GraphType == typeof(Storage))
            {
                return Txt(NotApplicableForNas, x, y, NormalStyle + ";text-anchor:middle;");
            }
            else
            {
                return Txt(NoDataAvailable, x, y, NormalStyle + ";text-anchor:middle;");
            }
        }

        /// <summary>
        /// Children are drawn in this order, so the limit line ends up on top of the series; null
        /// children from DrawSeries, the warning marks or GenerateLimit add nothing.
        /// </summary>
        private XElement GenerateGraphArea()
        {
            return new XElement(Svg + "g"
                , GenerateXTelvonex()
                , GenerateYTelvonex()
                , DrawSeries(Series1, "fill:none;fill-opacity:1;fill-rule:evenodd;stroke:#8DC63F;stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1;stroke-width:1px;")
                , DrawSeries(Series2, "fill:none;fill-rule:evenodd;stroke:#009DDC;stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1;stroke-width:1px;")
                , Series1.LimitExceeded ? ExclamationMark(116, 14) : null
                , Series2.LimitExceeded ? ExclamationMark(116, 24) : null
                , GenerateLimit()
            );
        }

        /// <summary>
        /// Draws one red horizontal line at the limit across the full x range, with a "Limit" label
        /// 5 pixels right of and above its left end; when both series exceed, Series1's limit is
        /// the one drawn.
        /// </summary>
        private XElement GenerateLimit()
        {
            if (!(Series1.LimitExceeded || Series2.LimitExceeded))
            {
                return null;
            }
            double limit;
            if (Series1.LimitExceeded)
            {
                limit = Series1.Limit;
            }
            else if (Series2.LimitExceeded)
            {
                limit = Series2.Limit;
            }
            else
            {
                throw new ArgumentException("Problem with value limit");
            }

            var polylinePoints = string.Format(Nfi, "{0},{1} {2},{3}", Xp(Xmin), Yp(limit), Xp(Xmax), Yp(limit));
            var xName = Txt("Limit", Xp(Xmin) + 5, Yp(limit) - 5, NormalStyle + "fill:" + Color185C + ";");

            return new XElement(Svg + "g", xName, new XElement(Svg + "polyline", new XAttribute("points", polylinePoints), new XAttribute("style", "fill:none;fill-opacity:1;fill-rule:evenodd;stroke:" + Color185C + ";stroke-linecap:butt;stroke-linejoin:miter;stroke-opacity:1;stroke-width:1px;")));
        }

        /// <summary>
        /// The path begins with an absolute move to (x, y) and then uses relative moves, so the
        /// whole icon shifts with x and y; InvariantCulture keeps the coordinates dot-separated.
        /// </summary>
        private XElement ExclamationMark(double x, double y)
        {
            // x, y = left upper
            // exclamation taken from material icons
            var pathEx = String.Format(CultureInfo.InvariantCulture, "m {0}, {1} 0.76388,0 0,0.763884 -0.76388,0 z m 0,-3.055538 0.76388,0 0,2.291654 -0.76388,0 z m 0.37812,-1.909711 c -2.10832,0 -3.8156,1.711102 -3.8156,3.819422 0,2.108321 1.70728,3.819423 3.8156,3.819423 2.11214,0 3.82324,-1.711102 3.82324,-3.819423 0,-2.10832 -1.7111,-3.819422 -3.82324,-3.819422 z m 0.004,6.87496 c -1.68818,0 -3.05553,-1.367353 -3.05553,-3.055538 0,-1.688184 1.36735,-3.055537 3.05553,-3.055537 1.68819,0 3.05554,1.367353 3.05554,3.055537 0,1.688185 -1.36735,3.055538 -3.05554,3.055538 z", x, y);

            return new XElement(Svg + "path", new XAttribute("d", pathEx), new XAttribute("style", "fill:" + Color185C + ";"));
        }
    }
}
