public delegate void PopupClosedDelegate();
