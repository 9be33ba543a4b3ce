/*
 * Lists one member's Tethys loans, optionally limited to one fund, with per-loan totals of the
 * paid instalments. Any failure is rethrown with a prefixed message.
 */
using System;
using System.Data;

namespace Transacoes
{
    public class ExtratoEmprestimo
    {
        /// <summary>
        /// Os empréstimos do associado no fundo escolhido ("0" ou vazio: todos), com as parcelas
        /// pagas (QtdParcelas), o valor amortizado e o saldo devedor (Valor).
        /// </summary>
        public DataSet GeraExtratoEmprestimo(Entidades.ExtratoEmprestimo extrato)
        {
            try
            {
                // The LEFT JOIN only joins paid instalments, so a loan with none still appears
                // with Amortizacao 0, QtdParcelas 0 and Valor equal to the amount granted. For
                // example, 1000 granted with paid amortizations of 150 and 160 gives Amortizacao
                // 310, QtdParcelas 2 and Valor 690. A null Fundo becomes "", which lists all
                // funds, as "0" does.
                return Conexao.Consulta("emprestimos",
                    "SELECT a.nome AS \"Associado\", f.nome AS \"Fundo\", e.numero AS \"Emprestimo\", e.data_concessao AS \"DataConcessao\", " +
                    "e.valor_concedido AS \"ValorConcedido\", e.status AS \"Status\", coalesce(sum(p.amortizacao), 0) AS \"Amortizacao\", " +
                    "e.taxas AS \"Taxas\", e.num_parcelas AS \"NumParcelas\", count(p.numero)::int AS \"QtdParcelas\", e.valor_parcela AS \"ValorParcela\", " +
                    "e.valor_concedido - coalesce(sum(p.amortizacao), 0) AS \"Valor\" " +
                    "FROM tethys.emprestimo e JOIN tethys.associado a ON a.matricula = e.matricula JOIN tethys.fundo f ON f.codigo = e.fundo " +
                    "LEFT JOIN tethys.parcela p ON p.emprestimo = e.numero AND p.pagamento IS NOT NULL " +
                    "WHERE e.matricula = @p0 AND (@p1 IN ('', '0') OR e.fundo::text = @p1) " +
                    "GROUP BY a.nome, f.nome, e.numero ORDER BY e.data_concessao", extrato.Matricula, extrato.Fundo ?? "");
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao gerar o extrato de empréstimos: " + ex.Message);
            }
        }
    }
}
