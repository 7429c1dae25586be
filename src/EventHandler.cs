/// <summary>
/// The handler type of MyEventDispatcher: every argument of a Dispatch comes in one array.
/// </summary>
public delegate void EventHandler(params object[] args);
