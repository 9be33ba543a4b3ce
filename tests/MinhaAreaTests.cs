/*
 * Tests the member's own-data pages: changing Maria's Uregi, address, phone and e-mail, adding
 * these for João, and the validation messages. Each change is checked three ways: the message in
 * lblMensagem, the new value on MinhaArea.aspx, and the stored row read back with a SQL query
 * through Navegador.Consulta. The edit pages take the record to change from idx in the query
 * string; idx=-1, or no idx on the phone page, adds a record instead. These tests write to the
 * database that the report tests read, which is why SaturnoTests matches e-mail and address
 * loosely.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace PortalBelrevex.Tests
{
    public class MinhaAreaTests
    {
        /// <summary>
        /// João (matrícula 2002) is the member whose MinhaArea page offers only add links (idx=-1)
        /// in the test below.
        /// </summary>
        private static Navegador Joao() { return new Navegador().Entra("2002", "11144477735", "20/07/1980"); }

        /// <summary>
        /// Takes names and values in alternating order, so Campos("a", "1", "b", "2") gives a=1 and
        /// b=2. No arguments give an empty form. An odd count throws IndexOutOfRangeException on
        /// the last name, and a repeated name keeps its later value.
        /// </summary>
        private static Dictionary<string, string> Campos(params string[] pares)
        {
            Dictionary<string, string> campos = new Dictionary<string, string>();
            for (int i = 0; i < pares.Length; i += 2) campos[pares[i]] = pares[i + 1];
            return campos;
        }

        [Fact]
        public void AlteraAUregi()
        {
            Navegador n = Navegador.Maria().Get("ManutencaoUregi.aspx");
            // Maria's Uregi 10 must be preselected before it is changed to 30.
            Assert.Contains("<option selected=\"selected\" value=\"10\">", n.Html);

            n.Post(Campos("cmbUregi", "30"));

            Assert.Contains("Uregi alterada com sucesso.", n.Texto("lblMensagem"));
            Assert.Contains("color:DarkGreen", n.Html);
            // Code 30 must show on MinhaArea as Regional Sul.
            Assert.Contains("Regional Sul", n.Get("MinhaArea.aspx").Html);
            Assert.Equal("30", Navegador.Consulta("SELECT cod_uregi FROM saturno.associado WHERE matricula = '1001'"));
        }

        [Fact]
        public void AlteraOEnderecoETrocaACidadePelaUf()
        {
            // idx 0_1 edits the address that the query at the end reads back as seq = 1. Its city
            // option 7 must be preselected.
            Navegador n = Navegador.Maria().Get("ManutencaoEndereco.aspx?idx=0_1");
            Assert.Contains("value=\"Rua das Acácias\"", n.Html);
            Assert.Contains("<option selected=\"selected\" value=\"7\">", n.Html);

            // __EVENTTARGET=cmbUF with no button posts the way the dropdown's own postback does,
            // and must reload cmbCidade with the cities of SP.
            n.Post(Campos("__EVENTTARGET", "cmbUF", "cmbUF", "SP"), null);
            // Removing the selection marker lets the option match whether or not it is already
            // selected; the page writes ã as &#227;.
            Assert.Contains("<option value=\"25\">S&#227;o Paulo</option>", n.Html.Replace(" selected=\"selected\"", ""));

            // The CEP is typed as 01310-100 but must be stored as 01310100, without the dash.
            n.Post(Campos("txtLogradouro", "Avenida Paulista", "txtNumero", "1500", "cmbCidade", "25", "txtCEP", "01310-100"));

            Assert.Contains("Endereço alterado com sucesso.", n.Texto("lblMensagem"));
            string minhaArea = n.Get("MinhaArea.aspx").Html;
            Assert.Contains("Avenida Paulista, 1500", minhaArea);
            Assert.Contains("S&#227;o Paulo", minhaArea);
            Assert.Equal("Avenida Paulista|25|01310100", Navegador.Consulta(
                "SELECT logradouro || '|' || cod_cidade || '|' || cep FROM saturno.endereco WHERE seq = 1"));
        }

        [Fact]
        public void AlteraOTelefone()
        {
            Navegador n = Navegador.Maria().Get("ManutencaoTelefone.aspx?idx=1");
            Assert.Contains("value=\"998761234\"", n.Html);

            // The number is typed with a dash. MinhaArea shows it with the dash again, and the
            // table must hold 991234567.
            n.Post(Campos("txtDDD", "11", "txtNumero", "99123-4567"));

            Assert.Contains("Telefone alterado com sucesso.", n.Texto("lblMensagem"));
            Assert.Contains("Celular: (11) 99123-4567", n.Get("MinhaArea.aspx").Html);
            // count(*) comes back as a long, so 1L and 0L are expected. An int 1 would be compared
            // boxed against a boxed long and fail.
            Assert.Equal(1L, Navegador.Consulta("SELECT count(*) FROM saturno.telefone WHERE matricula = '1001' AND ddd = '11' AND numero = '991234567'"));
            // The old number must be gone: the edit replaces the row rather than adding one.
            Assert.Equal(0L, Navegador.Consulta("SELECT count(*) FROM saturno.telefone WHERE numero = '998761234'"));
        }

        [Fact]
        public void AlteraOEmail()
        {
            Navegador n = Navegador.Maria().Get("ManutencaoEmail.aspx?idx=0");

            n.Post(Campos("txtEmail", "maria@novo.com.br"));

            Assert.Contains("Email alterado com sucesso.", n.Texto("lblMensagem"));
            Assert.Contains("maria@novo.com.br", n.Get("MinhaArea.aspx").Html);
            Assert.Equal("maria@novo.com.br", Navegador.Consulta("SELECT email FROM saturno.email WHERE matricula = '1001'"));
        }

        [Fact]
        public void AssociadoSemCadastroIncluiEnderecoTelefoneEEmail()
        {
            Navegador n = Joao().Get("MinhaArea.aspx");
            Assert.Contains("ManutencaoEndereco.aspx?idx=-1", n.Html);
            Assert.Contains("ManutencaoTelefone.aspx?idx=-1", n.Html);
            Assert.Contains("ManutencaoEmail.aspx?idx=-1", n.Html);
            Assert.Contains("Adicionar Uregi", n.Html);

            // Same two steps as above: RS loads its cities first, then the form is saved with city
            // 21, which MinhaArea must show as Porto Alegre.
            n.Get("ManutencaoEndereco.aspx?idx=-1").Post(Campos("__EVENTTARGET", "cmbUF", "cmbUF", "RS"), null);
            n.Post(Campos("txtLogradouro", "Rua Nova", "txtNumero", "7", "txtBairro", "Moinhos", "cmbCidade", "21", "txtCEP", "90570000"));
            Assert.Contains("Endereço incluído com sucesso.", n.Texto("lblMensagem"));

            // Phone type 1 must be stored as tipo 1 and shown as "Fixo".
            n.Get("ManutencaoTelefone.aspx?idx=-1").Post(Campos("cmbTipo", "1", "txtDDD", "51", "txtNumero", "32221111"));
            Assert.Contains("Telefone incluído com sucesso.", n.Texto("lblMensagem"));

            n.Get("ManutencaoEmail.aspx?idx=-1").Post(Campos("txtEmail", "joao@exemplo.com"));
            Assert.Contains("Email incluído com sucesso.", n.Texto("lblMensagem"));

            string minhaArea = n.Get("MinhaArea.aspx").Html;
            Assert.Contains("Rua Nova, 7", minhaArea);
            Assert.Contains("Porto Alegre", minhaArea);
            Assert.Contains("Fixo: (51) 32221111", minhaArea);
            Assert.Contains("joao@exemplo.com", minhaArea);
            Assert.Equal("Rua Nova|21", Navegador.Consulta("SELECT logradouro || '|' || cod_cidade FROM saturno.endereco WHERE matricula = '2002'"));
            Assert.Equal("1|51", Navegador.Consulta("SELECT tipo || '|' || ddd FROM saturno.telefone WHERE matricula = '2002'"));
            Assert.Equal("joao@exemplo.com", Navegador.Consulta("SELECT email FROM saturno.email WHERE matricula = '2002'"));
        }

        [Fact]
        public void IncluirEnderecoETelefoneNaoApagaOsQueOAssociadoJaTem()
        {
            Navegador n = Navegador.Maria().Get("MinhaArea.aspx");
            // Each existing record has an edit link, so after one add each count must be exactly
            // one higher; an add that overwrote a record would leave the count unchanged.
            int enderecos = Regex.Matches(n.Html, "ManutencaoEndereco.aspx\\?idx=").Count;
            int telefones = Regex.Matches(n.Html, "ManutencaoTelefone.aspx\\?idx=").Count;

            n.Get("ManutencaoEndereco.aspx?idx=-1").Post(Campos("__EVENTTARGET", "cmbUF", "cmbUF", "RS"), null);
            n.Post(Campos("txtLogradouro", "Rua do Campo", "txtNumero", "3", "txtBairro", "Centro", "cmbCidade", "21", "txtCEP", "90010000"));
            Assert.Contains("Endereço incluído com sucesso.", n.Texto("lblMensagem"));

            // Without idx the page adds a phone.
            n.Get("ManutencaoTelefone.aspx").Post(Campos("txtDDD", "61", "txtNumero", "999990000"));
            Assert.Contains("Telefone incluído com sucesso.", n.Texto("lblMensagem"));

            string minhaArea = n.Get("MinhaArea.aspx").Html;
            Assert.Equal(enderecos + 1, Regex.Matches(minhaArea, "ManutencaoEndereco.aspx\\?idx=").Count);
            Assert.Equal(telefones + 1, Regex.Matches(minhaArea, "ManutencaoTelefone.aspx\\?idx=").Count);
        }

        /// <summary>
        /// Each row posts one bad field to one of Maria's edit pages and expects that field's
        /// message: a letter in the CEP or the number, an x in the phone, or an e-mail without @.
        /// </summary>
        [Theory]
        [InlineData("ManutencaoEndereco.aspx?idx=0_1", "txtLogradouro", "", "Logadouro deve ser informado.")]
        [InlineData("ManutencaoEndereco.aspx?idx=0_1", "txtCEP", "7004A010", "CEP deve conter apenas números.")]
        [InlineData("ManutencaoEndereco.aspx?idx=0_1", "txtNumero", "12B", "Número deve conter apenas números.")]
        [InlineData("ManutencaoTelefone.aspx?idx=0", "txtNumero", "3321-45x7", "O Número deve conter apenas números, traço ou parênteses.")]
        [InlineData("ManutencaoEmail.aspx?idx=0", "txtEmail", "maria.exemplo.com", "Email informado é inválido.")]
        public void CampoInvalidoNaoGrava(string pagina, string campo, string valor, string mensagem)
        {
            Navegador n = Navegador.Maria().Get(pagina).Post(Campos(campo, valor));

            Assert.Equal(mensagem, n.Texto("lblMensagem"));
        }

        [Fact]
        public void SemUregiEscolhidaNaoGrava()
        {
            // A member outside Saturno has no lotação to choose from.
            Navegador n = new Navegador().Entra("3003", "39053344705", "02/11/1975").Get("ManutencaoUregi.aspx");
            // No option at all in cmbUregi, so the post that follows carries no Uregi.
            Assert.DoesNotContain("<option", n.Html);

            // An empty form, built by Campos with no arguments.
            n.Post(Campos());

            Assert.Equal("Uregi deve ser informada.", n.Texto("lblMensagem"));
        }

        [Fact]
        public void RegistroAntigoNaoEncontradoApareceEmVermelho()
        {
            // 999 names no address of Maria's. The page still opens, and the failure only shows on
            // save, in red rather than the DarkGreen of a success.
            Navegador n = Navegador.Maria().Get("ManutencaoEndereco.aspx?idx=0_999");

            n.Post(Campos("txtLogradouro", "Rua Qualquer"));

            Assert.Equal("Endereço não encontrado.", n.Texto("lblMensagem"));
            Assert.Contains("color:Red", n.Html);
        }
    }
}
