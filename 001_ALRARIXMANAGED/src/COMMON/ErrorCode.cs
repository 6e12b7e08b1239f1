namespace ALRARIX.MANAGED.COMMON
{
    /// <summary>
    /// What a command's Execute reports. Zero is success.
    /// </summary>
    public enum ErrorCode
    {
        kNoErr = 0,
        kErr_CannotExecute,
        kErr_WriteFailed
    }
}
