/*
 * Simulates a loan in one fund. A single query reads the member, the fund rates, the outstanding
 * balance and the latest TR. C# then builds two tables: a one-row summary and one row per possible
 * instalment count. Any failure, including a non-numeric Fundo or a fund the member does not
 * belong to, is rethrown with a prefixed message.
 */
using System;
using System.Data;

namespace Transacoes
{
    public class SimulacaoEmprestimo
    {
        /// <summary>
        /// Simula um empréstimo no fundo: máximo permitido (3 salários brutos), FQM sobre o máximo e
        /// sobre o valor pedido, saldo devedor dos empréstimos ativos no fundo, valor líquido e a
        /// última TR; a tabela "SimulacaoValorSolicitado" traz, de 1 a NumeroParcelas parcelas, a
        /// primeira parcela (tabela Price, taxa mensal do fundo) e se ela cabe na margem consignável
        /// do salário líquido.
        /// </summary>
        public DataSet GeraSimulacaoEmprestimo(Entidades.SimulacaoEmprestimo simulacao)
        {
            try
            {
                // One row is expected per member and fund. The balance subquery adds up, over
                // active loans (status 1), the amount granted minus the amortization already paid.
                // The LATERAL join takes the latest TR by competencia, and because it is a LEFT
                // JOIN ... ON true, a missing TR gives NULL columns rather than no row.
                DataSet dados = Conexao.Consulta("Result",
                    "SELECT a.nome, a.salario, f.nome AS fundo, f.taxa_fqm, f.taxa_mensal, f.margem_consignavel, " +
                    "(SELECT coalesce(sum(e.valor_concedido - (SELECT coalesce(sum(p.amortizacao), 0) FROM tethys.parcela p " +
                    "  WHERE p.emprestimo = e.numero AND p.pagamento IS NOT NULL)), 0) FROM tethys.emprestimo e " +
                    "  WHERE e.matricula = a.matricula AND e.fundo = f.codigo AND e.status = 1) AS saldo, " +
                    "t.taxa AS tr, t.competencia " +
                    "FROM tethys.associado a JOIN tethys.associado_fundo af ON af.matricula = a.matricula JOIN tethys.fundo f ON f.codigo = af.fundo " +
                    "LEFT JOIN LATERAL (SELECT taxa, competencia FROM tethys.tr ORDER BY competencia DESC LIMIT 1) t ON true " +
                    "WHERE a.matricula = @p0 AND f.codigo = @p1", simulacao.Matricula, Convert.ToInt32(simulacao.Fundo));
                if (dados.Tables[0].Rows.Count == 0)
                    throw new Exception("Associado não participa do fundo " + simulacao.Fundo + ".");
                DataRow d = dados.Tables[0].Rows[0];

                decimal salario = Convert.ToDecimal(d["salario"]);
                decimal taxaFqm = Convert.ToDecimal(d["taxa_fqm"]);
                decimal saldo = Convert.ToDecimal(d["saldo"]);
                // The FQM on the requested amount is rounded to cents. For example, 10000 × 0.02
                // gives 200.00.
                decimal fqmSolicitado = Math.Round(simulacao.ValorEmprestimo * taxaFqm, 2);
                // The competencia is "" when there is no TR row, because DBNull.ToString returns
                // "".
                string competencia = d["competencia"].ToString();

                DataSet ds = new DataSet();
                // The summary columns are typed object, so each cell keeps the type of the value
                // put into it.
                DataTable resultado = ds.Tables.Add("Result");
                foreach (string coluna in new[] { "NomeAssociado", "NomeFundo", "DataSimulacao", "SalarioBruto", "SalarioLiquido", "ValorMaximoPermitido",
                    "ValorSolicitado", "NumeroParcelas", "FQMSobreMaximo", "FQMSobreSolicitado", "SaldoDevedor", "SaldoLiqEmprestimo", "UltimaTR", "Competencia" })
                    resultado.Columns.Add(coluna, typeof(object));
                // The maximum is three gross salaries. The net loan is the requested amount minus
                // the FQM and the balance, for example 10000 − 200 − 1500 = 8300, and it can be
                // negative. The TR is shown with four decimals and "%", or "" when missing. Only a
                // six-character competencia is reformatted to MM/yyyy.
                resultado.Rows.Add(d["nome"], d["fundo"], DateTime.Today, salario, simulacao.SalarioLiquido, salario * 3,
                    simulacao.ValorEmprestimo, simulacao.NumeroParcelas, Math.Round(salario * 3 * taxaFqm, 2), fqmSolicitado, saldo,
                    simulacao.ValorEmprestimo - fqmSolicitado - saldo, d["tr"] == DBNull.Value ? "" : Convert.ToDecimal(d["tr"]).ToString("0.0000") + "%",
                    competencia.Length == 6 ? competencia.Substring(4, 2) + "/" + competencia.Substring(0, 4) : "");

                DataTable parcelas = ds.Tables.Add("SimulacaoValorSolicitado");
                parcelas.Columns.Add("QtdParcelas", typeof(int));
                parcelas.Columns.Add("ValorPrimParcela", typeof(decimal));
                parcelas.Columns.Add("MargemConsignada", typeof(string));
                double juros = Convert.ToDouble(d["taxa_mensal"]);
                // The margin is the net salary times the fund's margem_consignavel, rounded to
                // cents. For example, 3000 × 0.3 gives 900.00.
                decimal margem = Math.Round(simulacao.SalarioLiquido * Convert.ToDecimal(d["margem_consignavel"]), 2);
                for (int n = 1; n <= simulacao.NumeroParcelas; n++)
                {
                    // This is the Price formula PV·i/(1−(1+i)^−n), computed in double. For
                    // example, 1000 at 0.01 gives 1010.00 for n = 1 and 507.51 for n = 2. A
                    // monthly rate of 0 yields NaN, and casting NaN to decimal throws
                    // OverflowException. When NumeroParcelas is 0 or less, no rows are added.
                    decimal parcela = Math.Round(simulacao.ValorEmprestimo * (decimal)(juros / (1 - Math.Pow(1 + juros, -n))), 2);
                    // "Sim" means the first instalment does not exceed the margin.
                    parcelas.Rows.Add(n, parcela, parcela <= margem ? "Sim" : "Não");
                }
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao simular o empréstimo: " + ex.Message);
            }
        }
    }
}
