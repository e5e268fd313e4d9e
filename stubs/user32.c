/* Stand-in for user32.dll, the Windows mouse API: GeometryGrid.cs moves the cursor and clicks
   (SetCursorPos, mouse_event) when a polygon is closed. A device, so here nothing moves. */
int SetCursorPos(int x, int y) { return 1; }
void mouse_event(unsigned flags, int dx, int dy, unsigned data, void *extra) {}
