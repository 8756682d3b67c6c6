using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// A graph of up to two measured series (normal and low light) of one subject. Derived classes
    /// draw it into an image file whose path ImagePath gives.
    /// </summary>
    public abstract class Graph
    {
        protected static readonly XNamespace Svg = "http://www.w3.org/2000/svg";
        protected static readonly XNamespace Xml = XNamespace.Xml;

        protected Graph(Context context, int width, int height, IMeasurableType series1, IMeasurableType series2,
            string series1Id, string series2Id, string legendY, string title, Type graphType, string valueType)
        {
            Width = width;
            Height = height;
            Series1 = series1 ?? new NullMeasurableType();
            Series2 = series2 ?? new NullMeasurableType();
            Series1Id = series1Id;
            Series2Id = series2Id;
            LegendY = legendY;
            Title = title;
            GraphType = graphType;
            ValueType = valueType;
        }

        public int Width { get; }

        public int Height { get; }

        public IMeasurableType Series1 { get; }

        public IMeasurableType Series2 { get; }

        public string Series1Id { get; }

        public string Series2Id { get; }

        public string LegendY { get; }

        public string Title { get; }

        public Type GraphType { get; }

        /// <summary>
        /// What the legend value is, e.g. "Average" or "Maximum".
        /// </summary>
        public string ValueType { get; }

        public float Xmin { get; set; }

        public float Xmax { get; set; }

        public float Ymin { get; set; }

        public float Ymax { get; set; }

        /// <summary>
        /// With RequestYRange the y range is YminRequested..YmaxRequested; a YmaxRequested not
        /// above YminRequested leaves the maximum to the data.
        /// </summary>
        public bool RequestYRange { get; set; }

        public float YminRequested { get; set; }

        public float YmaxRequested { get; set; }

        public bool HasData => Samples(Series1).Any() || Samples(Series2).Any();

        public virtual string MimeType => "image/svg+xml";

        public abstract string ImagePath { get; }

        /// <summary>
        /// Sets the ranges from the samples of both series, the requested y range and an exceeded
        /// limit, never to an empty range.
        /// </summary>
        protected void SetMaxMin()
        {
            var samples = Samples(Series1).Concat(Samples(Series2)).ToList();
            Xmax = samples.Count > 0 ? samples.Max(s => s.Item1) : 0;
            Ymin = samples.Count > 0 ? samples.Min(s => s.Item2) : 0;
            Ymax = samples.Count > 0 ? samples.Max(s => s.Item2) : 0;

            foreach (var series in new[] { Series1, Series2 }.Where(s => s.LimitExceeded))
            {
                Ymax = Math.Max(Ymax, series.Limit);
            }

            if (RequestYRange)
            {
                Ymin = YminRequested;
                if (YmaxRequested > YminRequested)
                {
                    Ymax = YmaxRequested;
                }
            }

            if (Xmax <= Xmin)
            {
                Xmax = Xmin + 1;
            }

            if (Ymax <= Ymin)
            {
                Ymax = Ymin + 1;
            }
        }

        protected static XElement CreateRootSvgElement(double width, double height)
        {
            return new XElement(Svg + "svg",
                new XAttribute("version", "1.1"),
                new XAttribute("width", width),
                new XAttribute("height", height),
                new XAttribute("viewBox", FormattableString.Invariant($"0 0 {width} {height}")));
        }

        private static IEnumerable<Tuple<float, float>> Samples(IMeasurableType series)
        {
            return (series as SampledMeasurableType)?.Samples ?? Enumerable.Empty<Tuple<float, float>>();
        }
    }
}
