/*
 * Event arguments carrying a title and message text, fixed at construction since both setters are
 * private.
 */
using System;

namespace WellaVo.Model;

public class EventArgShowMessage : EventArgs
{
    public EventArgShowMessage(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public string? Message { get; private set; }

    public string? Title { get; private set; }
}
