/*
 * Sends one email over SMTP using the connection settings held in the properties. The host, user
 * name, password, sender and recipient are each passed through NumToString.Trasforma with TestoK
 * and true before use, while the subject and body go out as given. Callers set the properties
 * first and then call InviaWithAccountNormale, which shows any error in a message box and returns
 * false instead of throwing.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Net.Mail;
using System.Windows.Forms;
using ElreDex.Stringhe;

namespace ElreDex.SendMail
{
    public class SendMail
    {
        private string _smtp;

        public string Smtp
        {
            get { return _smtp; }
            set { _smtp = value; }
        }

        private string _uName;

        public string UserName
        {
            get { return _uName; }
            set { _uName = value; }
        }

        private string _uPwd;

        public string Password
        {
            get { return _uPwd; }
            set { _uPwd = value; }
        }

        private string _txtK;

        public string TestoK
        {
            get { return _txtK; }
            set { _txtK = value; }
        }

        private int _nPorta;

        public int NumeroPorta
        {
            get { return _nPorta; }
            set { _nPorta = value; }
        }

        private bool _ssl;

        public bool Ssl
        {
            get { return _ssl; }
            set { _ssl = value; }
        }

        public SendMail()
        {
            Init();
        }

        private void Init()
        {
            Smtp = "";
            UserName = "";
            Password = "";
            // The defaults are port 25 without SSL, so callers must set NumeroPorta and Ssl for
            // servers that need another port or encryption.
            NumeroPorta = 25;
            Ssl = false;
        }

        public bool InviaWithAccountNormale(string from, string to, string oggetto,
            string corpo, List<string> allegati = null)
        {

            SmtpClient wClient = null;
            MailMessage wMessage = null;
            try
            {
                wClient = new SmtpClient(NumToString.Trasforma(Smtp, TestoK, true), NumeroPorta);
                wClient.EnableSsl = Ssl;
                wClient.Credentials = new NetworkCredential(NumToString.Trasforma(UserName, TestoK, true),
                                                              NumToString.Trasforma(Password, TestoK, true));
                wMessage =
                    new MailMessage(NumToString.Trasforma(from, TestoK, true), NumToString.Trasforma(to, TestoK, true));

                wMessage.Subject = oggetto;
                wMessage.Body = corpo;

                // A null list means no attachments. Each entry is opened as a file path, so a
                // missing file throws here and reaches the catch before anything is sent.
                if (allegati != null)
                {
                    foreach (string flA in allegati)
                    {
                        wMessage.Attachments.Add(new Attachment(flA));
                    }
                }

                wClient.Send(wMessage);
            }
            catch (Exception ex)
            {
                // Any failure, from building the client through sending, is shown to the user and
                // turned into false. The finally block still disposes the message and the client.
                MessageBox.Show(ex.Message, "Errore Invio Email", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                if (wMessage != null) wMessage.Dispose();
                if (wClient != null) wClient.Dispose();
            }

            return true;
        }
    }
}
