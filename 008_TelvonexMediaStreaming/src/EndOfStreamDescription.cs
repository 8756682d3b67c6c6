namespace Telvonex.MediaStreaming;

/// <summary>
/// Why a stream ended, carried as the single data byte of an end-of-stream frame.
/// </summary>
public enum EndOfStreamDescription : byte
{
    None,
    EndOfFile,
    Eof = EndOfFile
}
