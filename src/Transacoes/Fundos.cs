using System;
using System.Data;

namespace Transacoes
{
    public class Fundos
    {
        /// <summary>Os fundos do associado na tabela "fundos" (Nome, AutoId), com "Todos" (AutoId "0") primeiro.</summary>
        public DataSet RetornaFundos(Entidades.Associado associado)
        {
            try
            {
                // The parentheses confine ORDER BY to the fund query. Codes are cast to text so
                // they match the type of the '0' literal.
                return Conexao.Consulta("fundos",
                    "SELECT 'Todos' AS \"Nome\", '0' AS \"AutoId\" UNION ALL " +
                    "(SELECT f.nome, f.codigo::text FROM tethys.associado_fundo af JOIN tethys.fundo f ON f.codigo = af.fundo " +
                    "WHERE af.matricula = @p0 ORDER BY f.codigo)", associado.Matricula);
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao pesquisar os fundos: " + ex.Message);
            }
        }
    }
}
