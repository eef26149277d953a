/// <summary>
/// Popup levels: a higher value shows first, and a push at a level replaces the message queued
/// there. Normal, Default and COMMON name one level.
/// </summary>
public enum TSPopupPriority
{
    Minimum = 0,
    Low = 1,
    Normal = 2,
    Default = 2,
    COMMON = 2,
    HIGH = 3,
    Immediate = 4,
    OtherControllerDisconnect = 5,
    PrimaryControllerDisconnect = 6,
}
