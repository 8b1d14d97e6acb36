/*
 * Contract for sending one e-mail, with a map of string tokens.
 */
using System.Collections.Generic;

namespace LANRENEX.Services.Interfaces
{
    public interface IEmailService
    {
        void Send(string to, string subject, string body, Dictionary<string, string> tokens);
    }
}
