using System;

namespace CalriTia
{
    /// <summary>
    /// Progress of an IAsyncTask: a percentage from 0 to 100 and a message describing the step.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int percentage, string message)
        {
            Percentage = percentage;
            Message = message;
        }

        public int Percentage { get; private set; }
        public string Message { get; private set; }
    }
}
