/* Stand-in for the four Windows user32 calls of 032 Graph.cs (clipboard viewer chain and
 * synthetic key input), for Mono on Linux, mapped by Ixmebex.UIControls.dll.config.
 * There is no clipboard viewer chain and no input injection here: joining the chain gives no
 * next viewer, leaving it succeeds, messages go nowhere and no input is sent. */
#include <stdint.h>

int SetClipboardViewer(int hWndNewViewer) { (void)hWndNewViewer; return 0; }

int ChangeClipboardChain(intptr_t hWndRemove, intptr_t hWndNewNext) { (void)hWndRemove; (void)hWndNewNext; return 1; }

int SendMessage(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam) { (void)hwnd; (void)msg; (void)wParam; (void)lParam; return 0; }

unsigned int SendInput(unsigned int nInputs, void *pInputs, int cbSize) { (void)nInputs; (void)pInputs; (void)cbSize; return 0; }
