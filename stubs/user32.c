/* Stand-in for Win32's user32.dll, which Mono does not have; Mono finds this library, built as
   libuser32.so, for "user32.dll". There is no Win32 caret here: GetCaretPos reports failure and
   leaves the point as it is. */
unsigned int GetCaretPos(void *point)
{
    (void)point;
    return 0;
}
