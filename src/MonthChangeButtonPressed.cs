using System;

/// <summary>
/// Raised by a calendar button with its number (a day, or 100 / -100 / 111 for next, previous and
/// reload).
/// </summary>
public delegate void MonthChangeButtonPressed(Int32 num);
