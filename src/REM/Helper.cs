/*
 * Flattens an exception and its chain of inner exceptions into one newline-separated string of
 * their non-empty messages.
 */
using System;

namespace DRAVEVIO.PCM.ObjectTypes.FI.REM
{
    public class Helper
    {
        public static string GetInnerErrors(Exception exception)
        {
            string messages = "";
            while (exception != null)
            {
                // The first message gets a trailing newline and later ones a leading one, so
                // messages "A" then "B" give "A\n\nB".
                if (messages.Equals("") && !exception.Message.Equals(""))
                    messages = exception.Message + "\n";
                else if(!exception.Message.Equals(""))
                    messages = messages + "\n" + exception.Message;
                exception = exception.InnerException;
            }
            return messages;
        }
    }
}
