/*
 * Posts the same report form from eight logged-in sessions at once, four rounds for each report
 * page. Every reply must be a PDF. On failure, the page's lblMensagem text becomes the assertion
 * message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace PortalBelrevex.Tests
{
    public class RelatoriosTests
    {
        /// <summary>Eight browsers ask for the same report at the same moment, four times over: each gets its PDF.</summary>
        [Theory]
        [InlineData("ExtratoUtilizacao.aspx", "txtCompetencia", "11/2025")]
        [InlineData("DemonstrativoPag.aspx", "txtCompetencia", "11/2025")]
        [InlineData("DemonstrativoIR.aspx", "txtAno", "2026")]
        [InlineData("ExtratoEmprestimo.aspx", "DropDownList1", "0")]
        [InlineData("SimulacaoEmprestimo.aspx", "DropDownList1", "2", "txtSalarioLiquido", "6000", "txtValorEmprestimo", "9000", "txtNumeroParcelas", "3")]
        public void PedidosAoMesmoTempoRecebemCadaUmOSeuPdf(string pagina, params string[] campos)
        {
            // Sixteen is above the eight posts of a round, so ServicePointManager's per-host
            // connection limit does not make them wait for one another.
            ServicePointManager.DefaultConnectionLimit = 16;
            Dictionary<string, string> formulario = new Dictionary<string, string>();
            for (int i = 0; i < campos.Length; i += 2) formulario[campos[i]] = campos[i + 1];

            for (int rodada = 0; rodada < 4; rodada++)
            {
                // Each session logs in and opens the page before the barrier, so only the posts
                // overlap.
                Navegador[] navegadores = Enumerable.Range(0, 8).Select(i => Navegador.Maria().Get(pagina)).ToArray();
                Barrier largada = new Barrier(navegadores.Length);
                // Each task waits at the barrier until all eight arrive, then all post together.
                // LongRunning gives every task its own thread, so a short thread pool cannot leave
                // the barrier waiting for tasks that never start.
                Task.WaitAll(navegadores.Select(n => Task.Factory.StartNew(() => { largada.SignalAndWait(); n.Post(formulario); },
                    TaskCreationOptions.LongRunning)).ToArray());

                foreach (Navegador n in navegadores)
                    Assert.True(n.TipoConteudo == "application/pdf", n.Texto("lblMensagem"));
            }
        }
    }
}
