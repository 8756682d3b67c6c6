/*
 * Bundles a Guid, a name and a Stopwatch into one object whose properties, having private setters,
 * are fixed by the constructor.
 */
using System;
using System.Diagnostics;

namespace Telvonex.DependencyInjection.Private
{
    internal class ConstructionContainer
    {
        public ConstructionContainer(Guid id, string name, Stopwatch stopwatch)
        {
            Id = id;
            Name = name;
            Stopwatch = stopwatch;
        }

        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public Stopwatch Stopwatch { get; private set; }
    }
}
