/* Stand-in for the three Windows calls that the game's scripts import from user32.dll
   (ShowWindow, GetActiveWindow, FindWindow): built into user32.dll.so, the file name that .NET on
   Linux loads for [DllImport("user32.dll")]. There are no windows here, so nothing is shown or found. */

/* BOOL ShowWindow(HWND, int): reports that the window was not visible before. */
int ShowWindow(void *hWnd, int nCmdShow) { return 0; }

/* HWND GetActiveWindow(void): a fixed stand-in handle for the game's own window. */
void *GetActiveWindow(void) { return (void *)1; }

/* HWND FindWindow(class, title): no other window exists, so none is found. */
void *FindWindow(const void *className, const void *windowName) { return 0; }
