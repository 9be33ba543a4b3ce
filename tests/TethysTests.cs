using System.Collections.Generic;
using Xunit;

namespace PortalBelrevex.Tests
{
    public class TethysTests
    {

        /// <summary>
        /// Takes the Navegador so each caller picks the member who is logged in. The arguments fill
        /// DropDownList1, txtSalarioLiquido, txtValorEmprestimo and txtNumeroParcelas, in that
        /// order.
        /// </summary>
        private static Navegador Simula(Navegador n, string fundo, string liquido, string valor, string parcelas)
        {
            return n.Get("SimulacaoEmprestimo.aspx").Post(new Dictionary<string, string> {
                { "DropDownList1", fundo }, { "txtSalarioLiquido", liquido }, { "txtValorEmprestimo", valor }, { "txtNumeroParcelas", parcelas } });
        }

        [Fact]
        public void ExtratoDeTodosOsFundos()
        {
            Navegador n = Navegador.Maria().Get("ExtratoEmprestimo.aspx");
            Assert.Contains("<option selected=\"selected\" value=\"0\">Todos</option>", n.Html);

            string pdf = n.Post(new Dictionary<string, string>()).TextoPdf();

            Assert.Contains("RptExtratoEmpAssociado.rpt - tabela Result (2 linhas)", pdf);
            Assert.Contains("Fundo=Fundo de Empréstimo I; Emprestimo=501; DataSolicitacao=; DataConcessao=10/06/2024; ValorSolicitado=; ValorConcedido=6000,00; Status=2; Amortizacao=6000,00", pdf);
            // Loan 501 shows 12 of 12 installments and a remaining 0,00, and its Amortizacao
            // equals the 6000,00 granted.
            Assert.Contains("NumParcelas=12; Total=; QtdParcelas=12; ValorParcela=550,08; Valor=0,00", pdf);
            Assert.Contains("Emprestimo=502", pdf);
            Assert.Contains("LogoMarcaOperadora=(imagem de", pdf);
            Assert.Contains("Parâmetro NomeOperadora: Belrevex", pdf);
        }

        [Fact]
        public void ExtratoDeUmFundo()
        {
            string pdf = Navegador.Maria().Get("ExtratoEmprestimo.aspx").Post(new Dictionary<string, string> { { "DropDownList1", "2" } }).TextoPdf();

            Assert.Contains("tabela Result (1 linhas)", pdf);
            Assert.Contains("Fundo=Fundo de Empréstimo II; Emprestimo=502", pdf);
            // Fund II: 3750,03 amortized plus 6249,97 remaining make 10000,00, with 9 of 24
            // installments counted.
            Assert.Contains("Amortizacao=3750,03; Amotizacao=3750,03; TR=; Taxas=100,00; NumParcelas=24; Total=; QtdParcelas=9; ValorParcela=499,24; Valor=6249,97", pdf);
        }

        [Fact]
        public void SimulacaoNoFundo()
        {
            Navegador n = Simula(Navegador.Maria(), "2", "6000", "9000", "3");

            Assert.Equal("application/pdf", n.TipoConteudo);
            string pdf = n.TextoPdf();
            Assert.Contains("Relatório: RptSimulacaoEmprestimo.rpt", pdf);
            Assert.Contains("NomeFundo=Fundo de Empréstimo II", pdf);
            // 637,50 is 2.5% of 25500,00 and 225,00 is 2.5% of 9000. The net loan 2525,03 is 9000
            // - 6249,97 - 225,00.
            Assert.Contains("SalarioBruto=8500,00; SalarioLiquido=6000; ValorMaximoPermitido=25500,00; ValorSolicitado=9000; NumeroParcelas=3; " +
                "FQMSobreMaximo=637,50; FQMSobreSolicitado=225,00; SaldoDevedor=6249,97; SaldoLiqEmprestimo=2525,03; UltimaTR=0,1738%", pdf);
            Assert.Contains("Competencia=11/2025", pdf);
            Assert.Contains("RptSubRelSimulacaoEmprestimo.rpt - tabela Result (3 linhas)", pdf);
            Assert.Contains("QtdParcelas=1; ValorPrimParcela=9108,00; MargemConsignada=Não", pdf);
            // One row for each installment count up to the 3 asked for: one installment gives
            // 9108,00 and three give 3072,29 each.
            Assert.Contains("QtdParcelas=3; ValorPrimParcela=3072,29; MargemConsignada=Não", pdf);
            Assert.Contains("NomeAplic=Belrevex; LogoMarca=(imagem de", pdf);
            Assert.Contains("Parâmetro NomeOperadora: Belrevex", pdf);
        }

        /// <summary>
        /// Rows break one limit each: 25 installments against the cap of 24; a net 9000 above the
        /// gross 8500,00; and 26000 above 3 × 8500,00 = 25500,00, where the expected text carries
        /// the page's &lt;strong&gt; markup.
        /// </summary>
        [Theory]
        [InlineData("2", "3000", "3000", "25", "Número de Parcelas não pode ser superior a 24.")]
        [InlineData("1", "9000", "3000", "12", "Salário Líquido informado não pode ser maior que o Salário Bruto: R$8500,00")]
        [InlineData("1", "6000", "26000", "12", "Valor de empréstimo não poderá ultrapassar a soma de 3 Salários Bruto, máximo autorizado: <strong>R$ 25500,00")]
        public void SimulacaoRecusada(string fundo, string liquido, string valor, string parcelas, string mensagem)
        {
            Assert.Equal(mensagem, Simula(Navegador.Maria(), fundo, liquido, valor, parcelas).Texto("lblMensagem"));
        }

        [Fact]
        public void SimulacaoEmFundoQueOAssociadoNaoTem()
        {
            // Member 3003 holds no share in fund 2, so the refusal names the fund rather than any
            // of the values.
            Navegador n = Simula(new Navegador().Entra("3003", "39053344705", "02/11/1975"), "2", "3000", "3000", "12");

            Assert.Equal("Você não participa deste fundo, favor entrar em contato com a BELREVEX.", n.Texto("lblMensagem"));
        }
    }
}
