/*
 * Builds the list of a member's unpaid charges as one delimited string, by running a single
 * parameterized query through Conexao.Consulta and formatting each returned row in turn.
 */
using System;
using System.Data;
using System.Text;

namespace Transacoes
{
    public class SegundaViaBoleto
    {
        /// <summary>
        /// As cobranças em aberto do associado, cada uma terminada por ';' e com os campos separados
        /// por '+': matrícula, vencimento, valor, competência (aaaaMM) e número do documento.
        /// </summary>
        public string BoletosEmAberto(Entidades.Associado associado)
        {
            try
            {
                StringBuilder boletos = new StringBuilder();
                // A row's valor is the four charge columns of that cobranca plus the summed
                // mensalidade of every beneficiario with the same matricula, with 0 when there are
                // none; only rows with no pagamento are read, in competencia order.
                foreach (DataRow dr in Conexao.Consulta("boletos",
                    "SELECT c.vencimento, c.competencia, c.documento, c.taxa_unimed + c.coparticipacao + c.odontologia + c.seguro_vida + " +
                    "coalesce((SELECT sum(mensalidade) FROM saturno.beneficiario WHERE matricula = c.matricula), 0) AS valor " +
                    "FROM saturno.cobranca c WHERE c.matricula = @p0 AND c.pagamento IS NULL ORDER BY c.competencia", associado.Matricula).Tables[0].Rows)
                    boletos.Append(associado.Matricula + "+" + Convert.ToDateTime(dr["vencimento"]).ToString("dd/MM/yyyy") + "+" +
                        Convert.ToDecimal(dr["valor"]).ToString("N2") + "+" + dr["competencia"] + "+" + dr["documento"] + ";");
                // A member with no open charges gets an empty string, not null.
                return boletos.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao pesquisar as cobranças em aberto: " + ex.Message);
            }
        }
    }
}
