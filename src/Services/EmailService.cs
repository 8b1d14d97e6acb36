/*
 * Checks that recipient, subject and body are present, replaces each {{Key}} placeholder in the
 * subject and body with its token value, and passes the result to MailHelper.QueueSendMail with
 * fixed sender values.
 */
using LANRENEX.Helpers;
using LANRENEX.Models;
using LANRENEX.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Net.Mail;
using System.Web;
using System.Web.Hosting;

namespace LANRENEX.Services
{
    public class EmailService : IEmailService
    {
        public void Send(string to, string subject, string body, Dictionary<string, string> tokens)
        {
            if (string.IsNullOrEmpty(to) || string.IsNullOrEmpty(subject) || string.IsNullOrEmpty(body))
            {
                throw new ArgumentException("Missing to, subject or email body");
            }

            if(tokens != null)
            {
                // Tokens are applied in dictionary order, so with token count = 3, "You have
                // {{count}} items" becomes "You have 3 items"; a null value removes the
                // placeholder, and a value that itself contains a later key's placeholder is
                // replaced again.
                if(tokens.Count > 0)
                {
                    foreach(var token in tokens)
                    {
                        subject = subject.Replace("{{" + token.Key + "}}", token.Value);
                        body = body.Replace("{{" + token.Key + "}}", token.Value);
                    }
                }
            }

            MailHelper.QueueSendMail("recipesite.example", to, "info@broadcaster.example", subject, body);
        }
    }
}
