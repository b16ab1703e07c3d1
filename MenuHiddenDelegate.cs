/// <summary>
/// Callback type taking no arguments and returning nothing.
/// </summary>
public delegate void MenuHiddenDelegate();
