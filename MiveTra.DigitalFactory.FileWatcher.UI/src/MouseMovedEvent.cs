/// <summary>
/// Raised by GlobalMouseHandler for each mouse move that reaches the message loop.
/// </summary>
public delegate void MouseMovedEvent();
