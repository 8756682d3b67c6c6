namespace IxtaLin.Ptz
{
    /// <summary>
    /// Direction of a relative PTZ move.
    /// </summary>
    public enum PtzDirection
    {
        Up,
        Down,
        Left,
        Right,
        UpLeft,
        Upright,
        DownLeft,
        Downright
    }
}
