/*
 * Declares the SendEventHandler delegate type, whose handlers take a sender object and plain
 * EventArgs.
 */
using System;

using OzModbusLib;
using CommonForms;

namespace FlashChipLib
{
    public delegate void SendEventHandler(object sender, EventArgs e);
}
