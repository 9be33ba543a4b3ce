/*
 * Returns the health-plan charge of one competencia for one member as a single-row DataSet.
 * Contact data is read alongside the charge and split into its components. When nothing matches,
 * the method reports this through the out message rather than an exception.
 */
using System;
using System.Data;

namespace Transacoes
{
    public class DemonstrativoPag
    {
        /// <summary>
        /// A cobrança da competência dividida em mensalidades (titular e dependentes), taxa,
        /// coparticipação, odontologia e seguro de vida, com os dados de contato do associado.
        /// </summary>
        public DataSet GeraDemonstrativoPag(Entidades.DemonstrativoPag demonstrativo, out string mensagem)
        {
            try
            {
                // Each contact subquery picks a single value and gives NULL when nothing is found.
                // These are the alphabetically lowest e-mail, the first phone by tipo, DDD and
                // number, and the address with the lowest seq. The address text is NULL when
                // logradouro is NULL, because PostgreSQL's || yields NULL with a NULL operand. The
                // mensalidade sums default to 0 when there are no beneficiaries of that type. One
                // row is returned per cobranca of the matricula in that competencia.
                DataSet ds = Conexao.Consulta("demonstrativo",
                    "SELECT a.matricula AS \"Matricula\", a.nome AS \"NomeTitular\", a.cpf AS \"CPF\", " +
                    "(SELECT min(email) FROM saturno.email WHERE matricula = a.matricula) AS \"Email\", " +
                    "(SELECT '(' || ddd || ') ' || numero FROM saturno.telefone WHERE matricula = a.matricula ORDER BY tipo, ddd, numero LIMIT 1) AS \"Telefone\", " +
                    "(SELECT e.logradouro || ', ' || coalesce(e.num_logradouro, '') || ' - ' || coalesce(e.bairro, '') || ' - ' || coalesce(ci.nome || '/' || ci.uf, '') || ' - CEP ' || coalesce(e.cep, '') " +
                    " FROM saturno.endereco e LEFT JOIN saturno.cidade ci ON ci.codigo = e.cod_cidade WHERE e.matricula = a.matricula ORDER BY e.seq LIMIT 1) AS \"Endereco\", " +
                    "substr(c.competencia, 5, 2) || '/' || substr(c.competencia, 1, 4) AS \"Competencia\", " +
                    "coalesce((SELECT sum(mensalidade) FROM saturno.beneficiario WHERE matricula = a.matricula AND tipo = 1), 0) AS \"MensalidadeTitular\", " +
                    "coalesce((SELECT sum(mensalidade) FROM saturno.beneficiario WHERE matricula = a.matricula AND tipo = 2), 0) AS \"MensalidadeDependente\", " +
                    "c.taxa_unimed AS \"TaxaUnimed\", c.coparticipacao AS \"Coparticipacao\", c.odontologia AS \"Odontologia\", c.seguro_vida AS \"SeguroVida\" " +
                    "FROM saturno.cobranca c JOIN saturno.associado a ON a.matricula = c.matricula WHERE c.matricula = @p0 AND c.competencia = @p1",
                    demonstrativo.Matricula, demonstrativo.Competencia);
                // On success the message is an empty string. With no rows, the empty
                // "demonstrativo" table is still returned, so callers must check the message
                // rather than the table count.
                mensagem = ds.Tables[0].Rows.Count == 0 ? "Nenhuma cobrança encontrada para a competência." : "";
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao gerar o demonstrativo de pagamento: " + ex.Message);
            }
        }
    }
}
