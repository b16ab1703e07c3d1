public delegate void MenuShownDelegate();
