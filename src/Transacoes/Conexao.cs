using System.Configuration;
using System.Data;
using Npgsql;

namespace Transacoes
{
    /// <summary>
    /// Acesso aos back offices (Saturno e Tethys) no banco do portal; os valores vão sempre como parâmetros.
    /// </summary>
    internal static class Conexao
    {
        internal static NpgsqlConnection Abre()
        {
            NpgsqlConnection conexao = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["Belrevex"].ConnectionString);
            conexao.Open();
            return conexao;
        }

        internal static NpgsqlCommand Comando(NpgsqlConnection conexao, string sql, params object[] valores)
        {
            NpgsqlCommand comando = new NpgsqlCommand(sql, conexao);
            for (int i = 0; i < valores.Length; i++)
                comando.Parameters.AddWithValue("p" + i, valores[i]);
            return comando;
        }

        /// <summary>Executa a consulta (parâmetros @p0, @p1, ...) e devolve o resultado numa tabela com o nome dado.</summary>
        internal static DataSet Consulta(string tabela, string sql, params object[] valores)
        {
            DataSet resultado = new DataSet();
            using (NpgsqlConnection conexao = Abre())
                new NpgsqlDataAdapter(Comando(conexao, sql, valores)).Fill(resultado, tabela);
            return resultado;
        }

        /// <summary>Executa o comando (parâmetros @p0, @p1, ...) e devolve quantas linhas ele alterou.</summary>
        internal static int Executa(string sql, params object[] valores)
        {
            using (NpgsqlConnection conexao = Abre())
                return Comando(conexao, sql, valores).ExecuteNonQuery();
        }
    }
}
