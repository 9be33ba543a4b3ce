/*
 * Returns one month's health-plan usage for a member and the dependents. A first query reads the
 * member's operadora into the ref argument before a second query reads the usage rows. Both
 * queries open their own connection, and any failure is rethrown with a prefixed message.
 */
using System;
using System.Data;

namespace Transacoes
{
    public class ExtratoUtilizacao
    {
        /// <summary>
        /// As utilizações do mês (titular e dependentes) no Saturno; operadora recebe o plano do
        /// associado ("CERES", "EMATER" ou "DEMAIS").
        /// </summary>
        public DataSet GeraExtratoUtilizacao(Entidades.ExtratoUtilizacao extrato, ref string operadora)
        {
            try
            {
                // If the matricula is not in saturno.associado, operadora becomes "" and the usage
                // query still runs.
                DataSet ds = Conexao.Consulta("operadora", "SELECT operadora FROM saturno.associado WHERE matricula = @p0", extrato.Matricula);
                operadora = ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0]["operadora"].ToString() : "";

                // Usage is matched to beneficiaries by card code, so every beneficiary under the
                // matricula is included. ValorPagoAssociado is valor × perc_part / 100 rounded to
                // cents, so 150.00 at 30 gives 45.00. Rows are sorted by beneficiary tipo, then
                // date, then event.
                return Conexao.Consulta("utilizacao",
                    "SELECT u.evento::text AS \"Evento\", u.realizacao AS \"Realizacao\", u.executante AS \"Executante\", " +
                    "u.codigo_servico AS \"CodigoServico\", u.descricao_servico AS \"DescricaoServico\", u.valor AS \"ValorServicoTaxas\", " +
                    "u.perc_part AS \"PercPart\", round(u.valor * u.perc_part / 100, 2) AS \"ValorPagoAssociado\", b.matricula AS \"Matricula\", " +
                    "b.codigo_cartao AS \"CodigoCartao\", b.nome AS \"Nome\", b.tipo::bigint AS \"Tipo\", " +
                    "substr(u.competencia, 5, 2) || '/' || substr(u.competencia, 1, 4) AS \"MesReferencia\", a.nome AS \"NomeTitular\" " +
                    "FROM saturno.utilizacao u JOIN saturno.beneficiario b ON b.codigo_cartao = u.codigo_cartao " +
                    "JOIN saturno.associado a ON a.matricula = b.matricula " +
                    "WHERE b.matricula = @p0 AND u.competencia = @p1 ORDER BY b.tipo, u.realizacao, u.evento",
                    extrato.Matricula, extrato.Competencia);
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao gerar o extrato de utilização: " + ex.Message);
            }
        }
    }
}
