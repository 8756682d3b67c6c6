/*
 * Renders one filter thread as yUML diagram text, one line per element. Convert starts a fresh
 * builder and then writes three parts in order: the thread node, a node for every filter, and then
 * the edges. Filters are walked recursively through each node's Next list, starting from the Input
 * and Output roots. The includeFilterHashes flag only changes node names, adding the thread or
 * filter id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming;

public class FilterThreadInfoToYumlConverter : IFilterThreadInfoConverter
{
    private readonly FilterThreadInfo filterThreadInfo;
    private readonly bool includeFilterHashes;
    /// <summary>
    /// Created anew on every Convert call, so output from an earlier call never carries over.
    /// </summary>
    private StringBuilder stringBuilder;

    public FilterThreadInfoToYumlConverter(FilterThreadInfo filterThreadInfo, bool includeFilterHashes = true)
    {
        Parameter.RequiresNotNull(filterThreadInfo);
        this.filterThreadInfo = filterThreadInfo;
        this.includeFilterHashes = includeFilterHashes;
    }

    public string Convert()
    {
        stringBuilder = new StringBuilder();
        BuildYumlStringFromFilterThreadInfo();

        return stringBuilder.ToString();
    }

    private void BuildYumlStringFromFilterThreadInfo()
    {
        AppendFilterThreadName();
        AppendFilters();
        AppendFilterConnections();
    }

    private void AppendFilterThreadName()
    {
        // The chain hash is always printed; includeFilterHashes only decides whether the id is
        // part of the name.
        stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"[{GetName(filterThreadInfo)}|Hash:{filterThreadInfo.GetFilterChainHash()}]");
    }

    private void AppendFilters()
    {
        AppendFilter(filterThreadInfo.Input);
        AppendFilter(filterThreadInfo.Output);
    }

    private void AppendFilterConnections()
    {
        // The thread links to the two chain roots with edges labelled Read and Write; the chains'
        // own edges follow.
        stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"[{GetName(filterThreadInfo)}]-Read>[{GetName(filterThreadInfo.Input)}]");
        stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"[{GetName(filterThreadInfo)}]-Write>[{GetName(filterThreadInfo.Output)}]");

        AppendFilterConnections(filterThreadInfo.Input);
        AppendFilterConnections(filterThreadInfo.Output);
    }

    private void AppendFilter(FilterInfo filterInfo)
    {
        // Depth-first pre-order: a filter's node comes before its successors' nodes. A filter
        // reached through two paths is written twice.
        stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"[{GetName(filterInfo)}|{ToKeyValueString(filterInfo.Properties)}]");
        foreach (var next in filterInfo.Next)
        {
            AppendFilter(next);
        }
    }

    private void AppendFilterConnections(FilterInfo filterInfo)
    {
        foreach (var next in filterInfo.Next)
        {
            stringBuilder.AppendLine(CultureInfo.InvariantCulture, $"[{GetName(filterInfo)}]->[{GetName(next)}]");
        }

        // All outgoing edges of one filter are written before recursing, so edges appear grouped
        // by parent.
        foreach (var next in filterInfo.Next)
        {
            AppendFilterConnections(next);
        }
    }

    private string GetName(FilterThreadInfo info)
    {
        // Without ids, every thread is named "FilterThread" and filters with the same Name give
        // identical node text.
        if (!includeFilterHashes) return "FilterThread";
        return $"FilterThread_{info.FilterThreadId}";
    }

    private string GetName(FilterInfo filterInfo)
    {
        if (!includeFilterHashes) return filterInfo.Name;
        return $"{filterInfo.Name}_{filterInfo.FilterId}";
    }

    private static string ToKeyValueString(IReadOnlyDictionary<string, string> properties)
        => string.Join(";", properties.Select(p => (p.Key + ": " + p.Value).Replace(',', ' ')));
}
