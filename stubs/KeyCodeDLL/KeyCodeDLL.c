/*
 * Stand-in for the native licence engine KeyCodeDLL.dll, which cannot be had here.
 * Built into libKeyCodeDLL.so beside the program; Mono binds CallKeyCodeDLL's entry points
 * "#2" (init) and "#1" (verify) to these symbols. Init does nothing and verify always refuses,
 * so the licence check stays in force: no name and key code pass it.
 */
void keycode_init_engine(int productID, const char *strAux) __asm__("\"#2\"");
int keycode_verify(const char *strUserName, const char *strKeyCode) __asm__("\"#1\"");

void keycode_init_engine(int productID, const char *strAux)
{
}

int keycode_verify(const char *strUserName, const char *strKeyCode)
{
    return 0;
}
