/*
 * Sends a contact-form message by SMTP, using the server, port, account and recipient from
 * appSettings, and logs each attempt to a daily text file in App_Data. The click handler validates
 * the email and message, builds the mail, writes a log entry, sends the mail, then alerts the user
 * and clears the form. On any error it logs again with the exception text and shows an alert with
 * the encoded message. The log writer lets only one request in the process write at a time,
 * through a single static lock.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using System.Configuration;
using System.IO;
using System.Net;


namespace PortalBelrevex
{
	/// <summary>
	/// Summary description for FaleConosco.
	/// </summary>
	public class FaleConosco : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox inputNome;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox inputEmail;
		protected System.Web.UI.WebControls.RadioButtonList RadioButtonList1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox inputMensagem;
		protected System.Web.UI.WebControls.Button EnviarButton;

		// Um envio por vez escreve no log do dia.
		private static readonly object travaLog = new object();

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected void EnviarButton_Click(object sender, System.EventArgs e)
		{
            try
            {
                // Only the email and message are required; the name and the subject choice may be
                // empty.
                if (inputEmail.Text.Length == 0 || inputEmail.Text == "")
                {
					throw new System.Exception("O campo E-MAIL não pode estar vazio.");
                }
                if (inputMensagem.Text.Length == 0 || inputMensagem.Text == "")
                {
					throw new System.Exception("O campo MENSAGEM não pode estar vazio.");
                }

                MailMessage Email = new MailMessage();

				Email.To.Add(ConfigurationManager.AppSettings["EmailTo"]);

                // Sender and recipient are the same configured address; the visitor's email
                // appears only in the body.
                Email.From = new MailAddress(ConfigurationManager.AppSettings["EmailTo"]);
                Email.Subject = RadioButtonList1.SelectedValue + " - " + inputNome.Text;
                Email.Body = "Contato: " + inputEmail.Text + " - Mensagem: " + inputMensagem.Text;

                // A missing or non-numeric Porta setting makes Convert.ToInt32 throw, and the
                // catch below reports that error like a failed send.
                SmtpClient smtp = new SmtpClient(ConfigurationManager.AppSettings["NomeServidor"], Convert.ToInt32(ConfigurationManager.AppSettings["Porta"]));
                smtp.Credentials = new NetworkCredential(ConfigurationManager.AppSettings["Email"], ConfigurationManager.AppSettings["Senha"]);
                smtp.EnableSsl = true;
                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;

                // Sets a process-wide validation callback that accepts the server certificate only
                // when there are no SSL policy errors.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, sslPolicyErrors) => sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;

                // This entry is written before sending with an empty exception field, so a failed
                // send leaves two entries: this one and the one written by the catch.
                geraArqLog("");

                smtp.Send(Email);

                Response.Write("<script language=\"javascript\">alert('Email Enviado!');</script>");

                limparCampos();                

            }
            catch (System.Exception ex)
            {
                geraArqLog(ex.Message);

                String msg = "Ocorreu um problema no envio do email: " + ex.Message;

                // JavaScriptStringEncode escapes quotes and line breaks in the message so
                // exception text cannot break the alert script.
                Response.Write("<script language=\"javascript\">window.alert('" + HttpUtility.JavaScriptStringEncode(msg) + "');</script>");
            }
		}

        private void limparCampos()
        {
            inputEmail.Text = "";
            inputMensagem.Text = "";
            inputNome.Text = "";
            // Resets the subject choice to the first option.
            RadioButtonList1.SelectedIndex = 0;
        }

        private void geraArqLog(String msg)
        {
            // One file per day under App_Data, named log- followed by the two-digit day, two-digit
            // month and four-digit year, then .txt.
            String filepath = Server.MapPath(@"~/App_Data/" + @"log-" + System.DateTime.Now.ToString("ddMMyyyy") + ".txt");

            // Only one request at a time in this process can create the file and append to it.
            lock (travaLog)
            {
                // A missing file is created empty and its handle is closed at once, before
                // AppendText opens it.
                if (!File.Exists(filepath))
                {
                    using (FileStream fs = File.Create(filepath))
                    {
                    }
                }

                StreamWriter SW = File.AppendText(filepath);

                try
                {
                    String strUrlAtual = HttpContext.Current.Request.Url.AbsoluteUri;

                    String text = "#############################################################\r\n";
                    text += "Data:" + System.DateTime.Now.ToString("ddMMyyyy-HH:mm:ss") + "\r\n";
                    text += "URL:" + strUrlAtual + "\r\n";
                    text += "To:" + ConfigurationManager.AppSettings["EmailTo"] + "\r\n";
                    text += "From:" + ConfigurationManager.AppSettings["EmailTo"] + "\r\n";
                    text += "Subject:" + RadioButtonList1.SelectedValue + " - " + inputNome.Text + "\r\n";
                    text += "Body:Contato: " + inputEmail.Text + " - Mensagem: " + inputMensagem.Text + "\r\n";
                    text += "Nome Servidor:" + ConfigurationManager.AppSettings["NomeServidor"] + "\r\n";
                    text += "Porta:" + ConfigurationManager.AppSettings["Porta"] + "\r\n";
                    text += "Email:" + ConfigurationManager.AppSettings["Email"] + "\r\n";
                    text += "Excessão:" + msg + "\r\n";
                    text += "\r\n\r\n";
                    SW.Write(text);
                    SW.Close();
                }
                finally
                {
                    // Releases the writer even if building the text throws before Close is
                    // reached.
                    SW.Dispose();
                }
            }

        }       
	}
}
