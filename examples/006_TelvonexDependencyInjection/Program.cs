// Example of 006_TelvonexDependencyInjection: a container built from this assembly resolves a [SingleInstance] service twice.
using Telvonex.Core.DependencyInjection;
using Telvonex.DependencyInjection;

var builder = new ContainerBuilder();
builder.RegisterAllTypesInAssemblyOf<Clock>();
using var container = builder.Build();

var first = container.Resolve<IClock>();
var second = container.Resolve<IClock>();
Console.WriteLine($"Same instance: {ReferenceEquals(first, second)}, started at {first.StartedAt:O}");

public interface IClock { DateTime StartedAt { get; } }

[SingleInstance]
public class Clock : IClock { public DateTime StartedAt { get; } = DateTime.UtcNow; }
