public delegate void MenuHiddenDelegate();
