using System;
using System.Data;

namespace Transacoes
{
    public class Cidade
    {
        /// <summary>As UFs cujo nome contém o texto dado (vazio: todas), na tabela "unidade" (codigo, nome).</summary>
        public DataSet RealizaPesquisaUF(string nome)
        {
            try
            {
                return Conexao.Consulta("unidade",
                    "SELECT codigo, nome FROM saturno.unidade WHERE nome ILIKE '%' || @p0 || '%' ORDER BY nome", nome ?? "");
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao pesquisar as UFs: " + ex.Message);
            }
        }

        /// <summary>As cidades da UF cujo nome contém o texto dado, na tabela "cidade" (codigo, nome).</summary>
        public DataSet RealizaPesquisaCidade(string nome, string uf)
        {
            try
            {
                return Conexao.Consulta("cidade",
                    "SELECT codigo, nome FROM saturno.cidade WHERE uf = @p0 AND nome ILIKE '%' || @p1 || '%' ORDER BY nome", uf, nome ?? "");
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao pesquisar as cidades: " + ex.Message);
            }
        }
    }
}
