/*
 * Lists the lotações a member may choose, for the Uregi change.
 */
using System;
using System.Data;

namespace Transacoes
{
    public class Uregi
    {
        /// <summary>As lotações (Uregi) que o associado pode escolher, na tabela "lotacao" (codigo, nome).</summary>
        public DataSet RealizaPesquisaUregi(string matricula, string cpf)
        {
            try
            {
                // EXISTS only checks that the matricula and CPF pair exists. When it does, every
                // lotação is returned; when it does not, none are.
                return Conexao.Consulta("lotacao",
                    "SELECT l.codigo, l.nome FROM saturno.lotacao l " +
                    "WHERE EXISTS (SELECT 1 FROM saturno.associado a WHERE a.matricula = @p0 AND a.cpf = @p1) ORDER BY l.nome", matricula, cpf);
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao pesquisar as Uregis: " + ex.Message);
            }
        }
    }
}
