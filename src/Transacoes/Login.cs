/*
 * Authenticates a member against each back office by matricula, CPF and birth date, and fills the
 * shared Associado object. Not found returns false, while any error is rethrown with a prefixed
 * message. Each method clears its lists before refilling them, so repeating a login does not
 * duplicate entries. RealizaLoginTethys only sets Nome when it is still empty, so calling
 * RealizaLoginSaturno first keeps the Saturno name.
 */
using System;
using System.Data;
using Entidades;

namespace Transacoes
{
    public class Login
    {
        /// <summary>
        /// Procura o associado no Saturno (matrícula, CPF e data de nascimento) e preenche nome,
        /// Uregi, endereços, telefones e e-mails.
        /// </summary>
        public bool RealizaLoginSaturno(Entidades.Associado associado)
        {
            try
            {
                // The member must match all three values. The LEFT JOIN keeps members whose
                // cod_uregi has no lotação, and nome_uregi then becomes "".
                DataSet ds = Conexao.Consulta("associado",
                    "SELECT a.nome, a.cod_uregi, l.nome AS nome_uregi FROM saturno.associado a LEFT JOIN saturno.lotacao l ON l.codigo = a.cod_uregi " +
                    "WHERE a.matricula = @p0 AND a.cpf = @p1 AND a.data_nascimento = @p2",
                    associado.Matricula, associado.Cpf, associado.DataNascimento.Date);
                // Only a missing match returns false. Connection or query errors reach the catch
                // and are thrown.
                if (ds.Tables[0].Rows.Count == 0) return false;

                DataRow dr = ds.Tables[0].Rows[0];
                associado.Nome = dr["nome"].ToString();
                associado.CodUregi = dr["cod_uregi"].ToString();
                associado.NomeUregi = dr["nome_uregi"].ToString();

                // The address, phone and e-mail lists are each reloaded by a separate query, and
                // each query opens its own connection.
                associado.Enderecos.Clear();
                // Addresses come in seq order, which is the same order DemonstrativoPag uses to
                // choose the first address.
                foreach (DataRow end in Conexao.Consulta("endereco",
                    "SELECT e.*, c.nome AS nome_cidade, c.uf FROM saturno.endereco e LEFT JOIN saturno.cidade c ON c.codigo = e.cod_cidade " +
                    "WHERE e.matricula = @p0 ORDER BY e.seq", associado.Matricula).Tables[0].Rows)
                {
                    Endereco endereco = new Endereco();
                    // Seq is kept as text and later passed back to RealizaManutencaoEndereco,
                    // which parses it as an integer.
                    endereco.Seq = end["seq"].ToString();
                    endereco.Logradouro = end["logradouro"].ToString();
                    endereco.NumLogradouro = end["num_logradouro"].ToString();
                    endereco.ComplLogradouro = end["compl_logradouro"].ToString();
                    endereco.Bairro = end["bairro"].ToString();
                    // A NULL city code becomes "", which the address maintenance saves back as
                    // NULL.
                    endereco.CodCidade = end["cod_cidade"].ToString();
                    endereco.Cidade = end["nome_cidade"].ToString();
                    endereco.UF = end["uf"].ToString();
                    endereco.Cep = end["cep"].ToString();
                    endereco.PontoReferencia = end["ponto_referencia"].ToString();
                    associado.Enderecos.Add(endereco);
                }

                associado.Telefones.Clear();
                // The old DDD and number loaded here act as the key when the phone is later
                // updated.
                foreach (DataRow tel in Conexao.Consulta("telefone",
                    "SELECT tipo, ddd, numero FROM saturno.telefone WHERE matricula = @p0 ORDER BY tipo, ddd, numero", associado.Matricula).Tables[0].Rows)
                {
                    Telefone telefone = new Telefone();
                    telefone.Tipo = tel["tipo"].ToString();
                    telefone.DddTelefone = tel["ddd"].ToString();
                    telefone.NumTelefone = tel["numero"].ToString();
                    associado.Telefones.Add(telefone);
                }

                associado.Emails.Clear();
                foreach (DataRow eml in Conexao.Consulta("email",
                    "SELECT email FROM saturno.email WHERE matricula = @p0 ORDER BY email", associado.Matricula).Tables[0].Rows)
                {
                    Email email = new Email();
                    email.EmailAssociado = eml["email"].ToString();
                    associado.Emails.Add(email);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao realizar o login no Saturno: " + ex.Message);
            }
        }

        /// <summary>
        /// Procura o associado no Tethys e preenche salário, fundos e a permissão de simular empréstimo.
        /// </summary>
        public bool RealizaLoginTethys(Entidades.Associado associado)
        {
            try
            {
                DataSet ds = Conexao.Consulta("associado",
                    "SELECT nome, salario, simular_emprestimo FROM tethys.associado WHERE matricula = @p0 AND cpf = @p1 AND data_nascimento = @p2",
                    associado.Matricula, associado.Cpf, associado.DataNascimento.Date);
                if (ds.Tables[0].Rows.Count == 0) return false;

                DataRow dr = ds.Tables[0].Rows[0];
                // The Tethys name is used only when the Saturno login has not already set one.
                if (string.IsNullOrEmpty(associado.Nome)) associado.Nome = dr["nome"].ToString();
                // A NULL salary makes Convert.ToDecimal throw InvalidCastException, so the method
                // throws instead of returning false.
                associado.Salario = Convert.ToDecimal(dr["salario"]);
                associado.SimularEmprestimo = Convert.ToBoolean(dr["simular_emprestimo"]);

                associado.Fundos.Clear();
                // Only fund codes are stored, as text and in code order.
                foreach (DataRow fundo in Conexao.Consulta("fundos",
                    "SELECT fundo FROM tethys.associado_fundo WHERE matricula = @p0 ORDER BY fundo", associado.Matricula).Tables[0].Rows)
                    associado.Fundos.Add(fundo["fundo"].ToString());

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao realizar o login no Tethys: " + ex.Message);
            }
        }
    }
}
