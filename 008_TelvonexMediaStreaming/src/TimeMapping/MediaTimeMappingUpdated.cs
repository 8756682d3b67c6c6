namespace Telvonex.MediaStreaming.TimeMapping;

/// <summary>
/// Represents a method that handles media time mapping updates.
/// </summary>
public delegate void MediaTimeMappingUpdated(MediaTimeMapping mapping);
