/*
 * Tests the Saturno plan reports and the second copy of the boleto, all for Maria. Each report
 * page is posted one field and must answer with application/pdf. The text from TextoPdf is then
 * searched for the .rpt name, the data rows as Name=value pairs, the logo and the parameters.
 * Missing or out-of-range input must show a message in lblMensagem instead. The IR statement picks
 * its report by the year of presentation: 2026 gives the plan report for base year 2025 with the
 * loan subreport, and 2025 gives only the loan report from Tethys.
 */
using System.Collections.Generic;
using Xunit;

namespace PortalBelrevex.Tests
{
    public class SaturnoTests
    {

        /// <summary>
        /// Logs in as Maria, opens the page and posts the single named field.
        /// </summary>
        private static Navegador Gera(string pagina, string campo, string valor)
        {
            return Navegador.Maria().Get(pagina).Post(new Dictionary<string, string> { { campo, valor } });
        }

        [Fact]
        public void ExtratoDeUtilizacaoDoMes()
        {
            Navegador n = Gera("ExtratoUtilizacao.aspx", "txtCompetencia", "11/2025");

            Assert.Equal("application/pdf", n.TipoConteudo);
            string pdf = n.TextoPdf();
            Assert.Contains("RptUtilizacaoBeneficiario.rpt", pdf);
            Assert.Contains("Executante=Clínica Vida Plena", pdf);
            // Decimals are written with a comma. The part paid, 30,00, is 20% (PercPart=20,00) of
            // 150,00.
            Assert.Contains("ValorServicoTaxas=150,00; PercPart=20,00; ValorPagoAssociado=30,00", pdf);
            Assert.Contains("CodigoCartao=1001001; Nome=Pedro Souza; Tipo=2; MesReferencia=11/2025", pdf);
            Assert.Contains("ValorPagoAssociado=24,00", pdf);
            Assert.Contains("LogoMarcaOperadora=(imagem de", pdf);
            Assert.Contains("Parâmetro NomeOperadora: Belrevex", pdf);
        }

        [Fact]
        public void DemonstrativoDePagamentoDaCompetencia()
        {
            Navegador n = Gera("DemonstrativoPag.aspx", "txtCompetencia", "11/2025");

            string pdf = n.TextoPdf();
            Assert.Contains("RptDemonstrativoPagAssociado.rpt", pdf);
            // MinhaAreaTests may change the e-mail and the address meanwhile.
            Assert.Matches("CPF=52998224725; Email=maria[^;]*@[^;]*; Telefone=\\(61\\) 33214567; Endereco=[^;]+ - CEP ", pdf);
            Assert.Contains("MensalidadeTitular=420,00; MensalidadeDependente=210,00; TaxaUnimed=35,00; Coparticipacao=54,00; Odontologia=29,90; SeguroVida=15,00", pdf);
            Assert.Contains("LogoMarcaOperadora=(imagem de", pdf);
        }

        /// <summary>
        /// 12/2015 is one month before the earliest accepted competência, 01/2016. 2024 must
        /// produce no file at all.
        /// </summary>
        [Theory]
        [InlineData("DemonstrativoPag.aspx", "", "Competência deve ser informada.")]
        [InlineData("DemonstrativoPag.aspx", "12/2015", "A competência deve ser igual ou posterior a 01/2016")]
        [InlineData("ExtratoUtilizacao.aspx", "", "Competência deve ser informada.")]
        [InlineData("DemonstrativoIR.aspx", "", "Ano de Apresentação deve ser informado.")]
        [InlineData("DemonstrativoIR.aspx", "2024", "Nenhum arquivo gerado!")]
        public void PedidoSemRelatorioMostraAMensagem(string pagina, string valor, string mensagem)
        {
            // The IR page takes a year in txtAno; the others take a month in txtCompetencia.
            Navegador n = Gera(pagina, pagina == "DemonstrativoIR.aspx" ? "txtAno" : "txtCompetencia", valor);

            Assert.Equal(mensagem, n.Texto("lblMensagem"));
        }

        [Fact]
        public void DemonstrativoDeIrComPlanoEEmprestimos()
        {
            string pdf = Gera("DemonstrativoIR.aspx", "txtAno", "2026").TextoPdf();

            Assert.Contains("Relatório: RptPagamentosEfetuados.rpt", pdf);
            // Presentation year 2026 must give base year 2025: the base year is the one before the
            // presentation year.
            Assert.Contains("Parâmetro AnoBase: 2025", pdf);
            Assert.Contains("Titular=Maria da Silva Souza; IncricaoOperadora=1001000; CNP=52998224725; Mes=11/2025; ValorPago=553,90", pdf);
            // Besides the main table, the dependants' subreport (12 rows) and the loan subreport
            // (15 rows) must be in the same PDF.
            Assert.Contains("RptPagamentosEfetuadosDep.rpt - tabela Result (12 linhas)", pdf);
            Assert.Contains("Titular=Pedro Souza", pdf);
            Assert.Contains("DataNasc=12/05/2010", pdf);
            Assert.Contains("RptSubRelDemonstraIRFinanciamento.rpt - tabela result (15 linhas)", pdf);
            Assert.Contains("LogoMarcaOperadora=(imagem de", pdf);
            Assert.Contains("RotuloRodape=Rótulo Rodapé; Versao=Versão; NomeRpt=Demonstrativo de IR", pdf);
        }

        [Fact]
        public void AnoSoComEmprestimosGeraORelatorioDoTethys()
        {
            string pdf = Gera("DemonstrativoIR.aspx", "txtAno", "2025").TextoPdf();

            // Presentation year 2025 (base year 2024, hence the payment of 10/12/2024) must give
            // the Tethys report alone. Its logo field is named logo, not LogoMarcaOperadora.
            Assert.Contains("Relatório: RptRelDemonstraIRFinanciamento.rpt", pdf);
            Assert.Contains("tabela result (6 linhas)", pdf);
            // The 550,08 paid includes 50,08 of interest, leaving 500,00. The same 550,08 is the
            // installment of loan 501 in TethysTests.
            Assert.Contains("Emprestimo=501; Fundo=Fundo de Empréstimo I; Parcela=6; DataPagamento=10/12/2024; ValorPago=550,08; Juros=50,08", pdf);
            Assert.Contains("logo=(imagem de", pdf);
        }

        [Fact]
        public void SegundaViaListaAsCobrancasEmAberto()
        {
            Navegador n = Navegador.Maria().Get("SegundaViaBoleto.aspx");

            Assert.Contains("CNPJ Cedente: 11.222.333/0001-81", n.Html);
            // The expected row keeps the page's exact spacing between cells: competência, due
            // date, amount and the charge's number.
            Assert.Contains("<td class=texto>11/2026</td>   <td class=texto>10/11/2026</td>   <td class=texto>R$709,90</td>   <td class=texto>2026111001</td>", n.Html);
            Assert.Contains("2026121001", n.Html);
            Assert.Contains("Estilos/Imagens/CodBarra_1.bmp", n.Html);
        }

        [Fact]
        public void SegundaViaSemCobrancaEmAberto()
        {
            Navegador n = new Navegador().Entra("2002", "11144477735", "20/07/1980").Get("SegundaViaBoleto.aspx");

            Assert.Contains("Não foi encontrada nenhuma cobrança em aberto.", n.Html);
            // With no open charge the page shows the notice and no barcode image block.
            Assert.DoesNotContain("divImagem", n.Html);
        }
    }
}
