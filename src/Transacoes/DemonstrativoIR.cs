/*
 * Builds the two income-tax statements. GeraDemonstrativo fills one DataSet from one SQL template,
 * run twice with different value expressions and beneficiary types. GeraDemonstrativoEmprestimo
 * reads paid loan instalments from Tethys. Both select by payment date within the base year. Both
 * wrap any failure, including their own "not found" exception, in a new Exception with a prefixed
 * message.
 */
using System;
using System.Data;

namespace Transacoes
{
    public class DemonstrativoIR
    {
        /// <summary>
        /// Os pagamentos do plano de saúde no ano-base, mês a mês: o do titular (a cobrança menos as
        /// mensalidades dos dependentes) na primeira tabela e os dos dependentes na tabela "SubRel".
        /// </summary>
        public DataSet GeraDemonstrativo(Entidades.DemonstrativoIR demonstrativo)
        {
            // {0} is the value expression and {1} is the beneficiary tipo. Only these constants
            // are formatted into the SQL, while matricula and year go in as @p0 and @p1. The Mes
            // column turns the yyyyMM competencia into MM/yyyy.
            const string pagamentos =
                "SELECT b.nome AS \"Titular\", b.codigo_cartao AS \"IncricaoOperadora\", b.cpf AS \"CNP\", " +
                "substr(c.competencia, 5, 2) || '/' || substr(c.competencia, 1, 4) AS \"Mes\", {0} AS \"ValorPago\", " +
                "c.documento AS \"ContratoFinanceiro\", c.pagamento AS \"DataPagamento\", c.vencimento AS \"DataVencimento\", b.data_nascimento AS \"DataNasc\" " +
                "FROM saturno.cobranca c JOIN saturno.beneficiario b ON b.matricula = c.matricula " +
                "WHERE c.matricula = @p0 AND c.pagamento >= make_date(@p1, 1, 1) AND c.pagamento < make_date(@p1 + 1, 1, 1) AND b.tipo = {1} " +
                "ORDER BY b.nome, c.competencia";
            try
            {
                // For the titular (tipo 1), each payment's value is the charge components plus
                // that beneficiary's own mensalidade. For example, 100 + 20 + 10 + 5 + 200 gives
                // 335. Every cobranca row pairs with each tipo 1 beneficiary of the matricula.
                DataSet ds = Conexao.Consulta("Titular", string.Format(pagamentos,
                    "c.taxa_unimed + c.coparticipacao + c.odontologia + c.seguro_vida + b.mensalidade", 1), demonstrativo.Matricula, demonstrativo.Ano);
                // When there are no titular payments, the dependents query is skipped. The message
                // that reaches the caller is this text behind the IR prefix from the catch.
                if (ds.Tables[0].Rows.Count == 0)
                    throw new Exception("Nenhum pagamento encontrado no ano-base " + demonstrativo.Ano + ".");
                // The dependents' table is copied because a DataTable that already belongs to the
                // other DataSet cannot be added to this one. The result has one row per dependent
                // per payment, valued at that dependent's mensalidade.
                ds.Tables.Add(Conexao.Consulta("SubRel", string.Format(pagamentos, "b.mensalidade", 2), demonstrativo.Matricula, demonstrativo.Ano).Tables[0].Copy());
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao gerar o demonstrativo de IR: " + ex.Message);
            }
        }

        /// <summary>
        /// As parcelas de empréstimo pagas no ano-base (Tethys), na tabela "result"; sem pagamento,
        /// um DataSet sem tabelas.
        /// </summary>
        public DataSet GeraDemonstrativoEmprestimo(Entidades.DemonstrativoIR demonstrativo)
        {
            try
            {
                // The amount paid per instalment is amortization plus interest, and interest is
                // also shown on its own. The year filter uses the same half-open date range as the
                // health-plan statement.
                DataSet ds = Conexao.Consulta("result",
                    "SELECT a.matricula AS \"Matricula\", a.nome AS \"Nome\", e.numero AS \"Emprestimo\", f.nome AS \"Fundo\", p.numero AS \"Parcela\", " +
                    "p.pagamento AS \"DataPagamento\", p.amortizacao + p.juros AS \"ValorPago\", p.juros AS \"Juros\" " +
                    "FROM tethys.parcela p JOIN tethys.emprestimo e ON e.numero = p.emprestimo JOIN tethys.fundo f ON f.codigo = e.fundo " +
                    "JOIN tethys.associado a ON a.matricula = e.matricula " +
                    "WHERE e.matricula = @p0 AND p.pagamento >= make_date(@p1, 1, 1) AND p.pagamento < make_date(@p1 + 1, 1, 1) ORDER BY p.pagamento, e.numero",
                    demonstrativo.Matricula, demonstrativo.Ano);
                // An empty result is returned as a DataSet with no tables, not as one with an
                // empty "result" table.
                if (ds.Tables[0].Rows.Count == 0)
                    ds.Tables.Clear();
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao gerar o demonstrativo de empréstimos: " + ex.Message);
            }
        }
    }
}
