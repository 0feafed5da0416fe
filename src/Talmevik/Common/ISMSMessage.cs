using System;

namespace Talmevik.Common
{
    /// <summary>
    /// A text message as the SMS grid shows it, one row each.
    /// </summary>
    public interface ISMSMessage
    {
        string Phone { get; }
        string Message { get; }
        DateTime CreatedDate { get; }
        DateTime Timestamp { get; }
        string Direction { get; }
    }
}
