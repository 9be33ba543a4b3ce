/*
 * Tests signing in and what the signed-in member can reach. A login with matrícula, CPF and birth
 * date must land on Principal.aspx showing the member's name, with the menu links that fit the
 * member's back offices. A missing or wrong field keeps the user on Default.aspx with a message in
 * lblMensagem. Opening Default.aspx must end the session. The documents page must open and its
 * voltar button must lead back to the menu. Functions must format CPF, CNPJ and CEP only when they
 * are valid.
 */
using Xunit;

namespace PortalBelrevex.Tests
{
    public class AcessoTests
    {
        [Fact]
        public void AssociadoDosDoisBackOfficesChegaAoMenuComTodosOsLinks()
        {
            // The CPF is typed with dots and a dash here and as bare digits in the theory below,
            // so both forms must be accepted.
            Navegador n = new Navegador().Entra("1001", "529.982.247-25", "15/03/1970");

            Assert.EndsWith("/Principal.aspx", n.Url);
            Assert.Equal("Maria da Silva Souza", n.Texto("lblNomeAssociado"));
            // All nine links, including the loan ones extEmp and simulacao, must be enabled for a
            // member of both back offices.
            foreach (string link in new[] { "principal", "extrato", "demonstPag", "demonstrativo", "segundaVia", "extEmp", "simulacao", "download", "sair" })
                Assert.True(n.LinkHabilitado(link), link);
        }

        [Fact]
        public void AssociadoSoDoSaturnoNaoTemOsLinksDeEmprestimo()
        {
            Navegador n = new Navegador().Entra("2002", "111.444.777-35", "20/07/1980");

            Assert.EndsWith("/Principal.aspx", n.Url);
            Assert.Equal("João Pereira Lima", n.Texto("lblNomeAssociado"));
            Assert.True(n.LinkHabilitado("extrato"));
            Assert.True(n.LinkHabilitado("principal"));
            // A member of Saturno alone keeps the plan links but gets extEmp and simulacao
            // disabled.
            Assert.False(n.LinkHabilitado("extEmp"));
            Assert.False(n.LinkHabilitado("simulacao"));
        }

        /// <summary>
        /// Each row breaks one input. It is either an empty field, 31/02 (no calendar date), or
        /// 16/03/1970, a real date one day off the 15/03/1970 that logs Maria in, so only the
        /// lookup of the member rejects it.
        /// </summary>
        [Theory]
        [InlineData("", "52998224725", "15/03/1970", "Matrícula deve ser informada.")]
        [InlineData("1001", "", "15/03/1970", "CPF deve ser informado.")]
        [InlineData("1001", "52998224725", "", "Data de Nascimento deve ser informada.")]
        [InlineData("1001", "52998224725", "31/02/1970", "Data de Nascimento inválida.")]
        [InlineData("1001", "52998224725", "16/03/1970", "Associado não encontrado!")]
        public void LoginRecusadoMostraAMensagem(string matricula, string cpf, string nascimento, string mensagem)
        {
            Navegador n = new Navegador().Entra(matricula, cpf, nascimento);

            Assert.EndsWith("/Default.aspx", n.Url);
            Assert.Equal(mensagem, n.Texto("lblMensagem"));
        }

        [Fact]
        public void SairLimpaASessao()
        {
            Navegador n = Navegador.Maria();

            // Reaching Default.aspx mid-session drops the login, so the later request for
            // Principal.aspx is sent back to the login page.
            n.Get("Default.aspx").Get("Principal.aspx");

            Assert.EndsWith("/Default.aspx", n.Url);
        }

        [Fact]
        public void PaginaDeDocumentosAbreParaOAssociado()
        {
            Navegador n = Navegador.Maria().Get("DownloadDocumentos.aspx");

            Assert.EndsWith("/DownloadDocumentos.aspx", n.Url);
            Assert.Contains("Documentos", n.Html);
            // An empty form posted with voltar as the button must end on the menu.
            Assert.EndsWith("/Principal.aspx", n.Post(new System.Collections.Generic.Dictionary<string, string>(), "voltar").Url);
        }

        [Fact]
        public void FormataCpfCnpjECep()
        {
            Functions funcoes = new Functions();

            Assert.Equal("529.982.247-25", funcoes.FormataCNP("52998224725"));
            Assert.Equal("11.222.333/0001-81", funcoes.FormataCNP("11222333000181"));
            // 52998224725 carries the right check digits, 2 and 5 (weighted sums 295 and 347,
            // remainders 9 and 6, giving 11-9 and 11-6). Ending it in 4 breaks the check, so the
            // digits come back as given; the CNPJ ending 82 and the 7-digit CEP below behave the
            // same way.
            Assert.Equal("52998224724", funcoes.FormataCNP("52998224724"));
            Assert.Equal("11222333000182", funcoes.FormataCNP("11222333000182"));
            Assert.Equal("70040-010", funcoes.FormataCEP("70040010"));
            Assert.Equal("7004001", funcoes.FormataCEP("7004001"));
        }
    }
}
