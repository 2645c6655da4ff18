/*
 * Button sets, icons and results for a message box, each stored as a byte with None as 0.
 */
namespace SputnikGame.LEnums;

public enum UMsgBoxButtonType : byte
{
    None = 0,
    Ok = 1,
    YesNo = 2,
    YesNoCancel = 3,
    AbortRetry = 4,
    OkCancel = 5,
}

public enum UMsgBoxIconType : byte
{
    None = 0,
    Alert = 1,
    Information = 2,
    Question = 3,
    Stop = 4,
}

/// <summary>
/// Results are numbered apart from the button sets: No is 2 while YesNo is also 2.
/// </summary>
public enum UMsgBoxResult : byte
{
    None = 0,
    Ok = 1,
    No = 2,
    Yes = 3,
    Cancel = 4,
    Retry = 5,
    Abort = 6,
}
