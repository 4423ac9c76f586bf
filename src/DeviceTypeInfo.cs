namespace com.Midedex
{
    /// <summary>
    /// The kinds of capture device that DeviceList splits into.
    /// </summary>
    public enum DeviceTypeInfo
    {
        video,
        audio
    }
}
