/*
 * Tests the contact form. A filled form must show the "Email Enviado!" alert, leave exactly one
 * new mail file under .run/correio, and append the subject and body to the day's log in
 * src/App_Data, which the site must not serve back. An empty e-mail or message must show the
 * failure alert and leave no new file. New mail is found by comparing the folder listing before
 * and after the post, so files left by earlier runs are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace PortalBelrevex.Tests
{
    public class FaleConoscoTests
    {
        /// <summary>
        /// Two folders up from the test assembly's folder; both the mail folder and src/App_Data
        /// are located from here.
        /// </summary>
        private static readonly string Raiz = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(FaleConoscoTests).Assembly.Location), "..", ".."));
        private static readonly string Correio = Path.Combine(Raiz, ".run", "correio");

        /// <summary>
        /// A folder that does not exist yet counts as empty, so the first run still has a listing
        /// to compare against.
        /// </summary>
        private static string[] Mensagens() { return Directory.Exists(Correio) ? Directory.GetFiles(Correio) : new string[0]; }

        private static Navegador Envia(string nome, string email, string assunto, string mensagem)
        {
            return new Navegador().Get("FaleConosco.aspx").Post(new Dictionary<string, string> {
                { "inputNome", nome }, { "inputEmail", email }, { "RadioButtonList1", assunto }, { "inputMensagem", mensagem } }, "EnviarButton");
        }

        [Fact]
        public void MensagemChegaAoServidorEFicaNoLog()
        {
            string[] antes = Mensagens();

            Navegador n = Envia("Carlos Lima", "carlos@exemplo.com", "Elogio", "Atendimento excelente");

            Assert.Contains("alert('Email Enviado!')", n.Html);
            // The set difference must hold exactly one file, whatever the folder held before.
            string nova = Assert.Single(Mensagens().Except(antes));
            string texto = File.ReadAllText(nova);
            Assert.Contains("Subject: Elogio - Carlos Lima", texto);
            Assert.Contains("Contato: carlos@exemplo.com - Mensagem: Atendimento excelente", texto);
            // The log file is named by today's date, day first (ddMMyyyy).
            string arquivoLog = "log-" + DateTime.Now.ToString("ddMMyyyy") + ".txt";
            string log = File.ReadAllText(Path.Combine(Raiz, "src", "App_Data", arquivoLog));
            // The log writes "Subject:" with no space and ends the line with CRLF, unlike the
            // "Subject: " of the mail file above.
            Assert.Contains("Subject:Elogio - Carlos Lima\r\nBody:Contato: carlos@exemplo.com - Mensagem: Atendimento excelente", log);
            // The site does not hand the log out.
            Assert.DoesNotContain("Carlos Lima", n.Get(arquivoLog).Html);
            Assert.DoesNotContain("Carlos Lima", n.Get("App_Data/" + arquivoLog).Html);
        }

        /// <summary>
        /// The expected alerts stop just before the accented part of "não", so only their plain
        /// start is compared.
        /// </summary>
        [Theory]
        [InlineData("", "Uma pergunta", "O campo E-MAIL n")]
        [InlineData("carlos@exemplo.com", "", "O campo MENSAGEM n")]
        public void CampoVazioNaoEnvia(string email, string mensagem, string alerta)
        {
            string[] antes = Mensagens();

            Navegador n = Envia("Carlos Lima", email, "Elogio", mensagem);

            Assert.Contains("Ocorreu um problema no envio do email: " + alerta, n.Html);
            Assert.Empty(Mensagens().Except(antes));
        }
    }
}
