/// <summary>
/// Callback type that receives an SSController and returns nothing.
/// </summary>
public delegate void SSCallBackDelegate(SSController ctrl);
