/*
 * Test helper that acts as a browser against the running portal. One instance keeps a cookie
 * container, so the session lasts across its requests, and after each Get or Post it holds the
 * response's final URL, content type, raw bytes and those bytes read as UTF-8. Post rebuilds the
 * form from the Html of the last response, so it needs a Get or Post before it. The static
 * constructor loads a SQL script into the database before the type is first used, and Consulta
 * reads single values back for assertions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Npgsql;

namespace PortalBelrevex.Tests
{
    /// <summary>
    /// Drives the started site as a browser does: keeps the cookies, reads the form of the last page
    /// and posts it back with the fields and the button given.
    /// </summary>
    public class Navegador
    {
        public const string Site = "http://127.0.0.1:8080/";
        public const string Banco = "Host=127.0.0.1;Port=5432;Database=belrevex;Username=belrevex;Password=belrevex";

        private readonly CookieContainer cookies = new CookieContainer();
        public string Url;
        public string Html;
        public string TipoConteudo;
        public byte[] Bytes;

        /// <summary>
        /// The file dados-teste.sql beside the test assembly is sent as one command, once per test
        /// process.
        /// </summary>
        static Navegador()
        {
            using (NpgsqlConnection conexao = new NpgsqlConnection(Banco))
            {
                conexao.Open();
                new NpgsqlCommand(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Navegador).Assembly.Location), "dados-teste.sql")), conexao).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Parameters are named p0, p1 and so on in the order given, and the result is the first
        /// column of the first row, as ExecuteScalar returns it.
        /// </summary>
        public static object Consulta(string sql, params object[] valores)
        {
            using (NpgsqlConnection conexao = new NpgsqlConnection(Banco))
            {
                conexao.Open();
                NpgsqlCommand comando = new NpgsqlCommand(sql, conexao);
                for (int i = 0; i < valores.Length; i++)
                    comando.Parameters.AddWithValue("p" + i, valores[i]);
                return comando.ExecuteScalar();
            }
        }

        public Navegador Get(string pagina)
        {
            return Envia((HttpWebRequest)WebRequest.Create(Site + pagina), null);
        }

        /// <summary>Posts the current page's form: its hidden and text fields, the values given and the button.</summary>
        public Navegador Post(IDictionary<string, string> campos, string botao = "botao")
        {
            Dictionary<string, string> formulario = new Dictionary<string, string>();
            // Inputs carrying a disabled attribute are left out, as a browser does; values are
            // HTML-decoded because the page renders them encoded, so &amp; is posted as &.
            foreach (Match m in Regex.Matches(Html, "<input[^>]*type=\"(hidden|text)\"[^>]*>"))
            {
                string nome = m.Value.Contains("disabled=") ? null : Atributo(m.Value, "name");
                if (nome != null) formulario[nome] = HttpUtility.HtmlDecode(Atributo(m.Value, "value") ?? "");
            }
            // Only an option whose first attribute is selected="selected" is taken, so a select
            // with no such option is not posted.
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match selecionado = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                if (selecionado.Success) formulario[m.Groups[1].Value] = HttpUtility.HtmlDecode(selecionado.Groups[1].Value);
            }
            // Fields passed in replace any scraped field of the same name.
            foreach (KeyValuePair<string, string> campo in campos)
                formulario[campo.Key] = campo.Value;
            // Posting the button's name makes ASP.NET raise that button's click event; a null
            // button posts the form without one.
            if (botao != null) formulario[botao] = "x";

            // Url is the address the last response came from after redirects, so the post goes
            // back to the page actually shown.
            HttpWebRequest pedido = (HttpWebRequest)WebRequest.Create(Url);
            pedido.Method = "POST";
            pedido.ContentType = "application/x-www-form-urlencoded";
            // Only the values are URL-encoded; the keys are sent as they stand.
            return Envia(pedido, Encoding.UTF8.GetBytes(string.Join("&", formulario.Select(c => c.Key + "=" + HttpUtility.UrlEncode(c.Value)))));
        }

        private Navegador Envia(HttpWebRequest pedido, byte[] corpo)
        {
            pedido.CookieContainer = cookies;
            if (corpo != null)
                using (Stream s = pedido.GetRequestStream()) s.Write(corpo, 0, corpo.Length);
            HttpWebResponse resposta;
            // Error statuses throw WebException, and the response it carries is read like any
            // other, so a test can inspect an error page.
            try { resposta = (HttpWebResponse)pedido.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { resposta = (HttpWebResponse)ex.Response; }
            using (resposta)
            using (MemoryStream ms = new MemoryStream())
            {
                resposta.GetResponseStream().CopyTo(ms);
                Bytes = ms.ToArray();
                Url = resposta.ResponseUri.ToString();
                TipoConteudo = resposta.ContentType;
                Html = Encoding.UTF8.GetString(Bytes);
            }
            return this;
        }

        private static string Atributo(string tag, string nome)
        {
            // The whitespace before the name keeps a search for value from matching inside a
            // longer attribute name that ends in value.
            Match m = Regex.Match(tag, "\\s" + nome + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>The text of the label or span with that id.</summary>
        public string Texto(string id)
        {
            // The lazy match stops at the first closing tag, so text holding nested markup is cut
            // at the first inner tag.
            Match m = Regex.Match(Html, "id=\"" + id + "\"[^>]*>(.*?)</", RegexOptions.Singleline);
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>Whether the menu link with that id is enabled (rendered with an href).</summary>
        public bool LinkHabilitado(string id)
        {
            // A disabled HyperLink renders without an href, so this matches only when href
            // directly follows the id.
            return Regex.IsMatch(Html, "<a id=\"" + id + "\" href=");
        }

        public Navegador Entra(string matricula, string cpf, string nascimento)
        {
            return Get("Default.aspx").Post(new Dictionary<string, string> {
                { "txtMatricula", matricula }, { "txtCpf", cpf }, { "txtDataNascimento", nascimento } });
        }

        /// <summary>A browser logged in as the sample member 1001 (in Saturno and Tethys).</summary>
        public static Navegador Maria() { return new Navegador().Entra("1001", "52998224725", "15/03/1970"); }

        /// <summary>The text of the PDF that the page sent back, read with pdftotext.</summary>
        public string TextoPdf()
        {
            // pdftotext reads from a file path, so the bytes go through a temp file; the trailing
            // dash sends the text to standard output.
            string arquivo = Path.GetTempFileName();
            File.WriteAllBytes(arquivo, Bytes);
            var processo = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "-layout \"" + arquivo + "\" -")
                { RedirectStandardOutput = true, UseShellExecute = false, StandardOutputEncoding = Encoding.UTF8 });
            // A row that the report wrapped goes on in a line that starts with three spaces.
            string texto = Regex.Replace(processo.StandardOutput.ReadToEnd(), ";\\s*\\n {3}", "; ");
            // The output is read to the end before waiting, so a full pipe cannot leave the
            // process blocked.
            processo.WaitForExit();
            File.Delete(arquivo);
            return texto;
        }
    }
}
