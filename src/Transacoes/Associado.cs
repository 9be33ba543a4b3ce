/*
 * Writes the member's Uregi, addresses, phones and e-mails to the saturno schema. Each method
 * catches every exception and returns a message instead of throwing. An error, a "não encontrado"
 * result and a success all come back as plain text, and only the success messages contain
 * "sucesso". An update that matches no row is reported through the affected-row count that
 * Conexao.Executa returns, not through an exception.
 */
using System;

namespace Transacoes
{
    /// <summary>
    /// Manutenção dos dados cadastrais do associado no Saturno. Cada método devolve o texto da
    /// resposta; a página trata como gravada a resposta que contém "sucesso". Chave antiga vazia
    /// (seq, DDD e número, e-mail) inclui um registro novo.
    /// </summary>
    public class Associado
    {
        public string RealizaManutencaoUregi(Entidades.Associado associado, string codUregi)
        {
            try
            {
                // A count of 0 means no row has this matricula. The update is keyed only on
                // matricula.
                if (Conexao.Executa("UPDATE saturno.associado SET cod_uregi = @p0 WHERE matricula = @p1", codUregi, associado.Matricula) == 0)
                    return "Associado não encontrado no Saturno.";
                return "Uregi alterada com sucesso.";
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed connection or an invalid code, becomes this
                // text, so callers never see an exception from this method.
                return "Erro ao alterar a Uregi: " + ex.Message;
            }
        }

        public string RealizaManutencaoEndereco(Entidades.Associado associado, string seq, string logradouro, string numero,
            string complemento, string bairro, string cep, string codCidade, string referencia)
        {
            try
            {
                // An empty city code is stored as NULL. Otherwise the code must parse as an
                // integer; a non-numeric value throws FormatException, which the catch below turns
                // into the error message.
                object cidade = codCidade == "" ? (object)DBNull.Value : Convert.ToInt32(codCidade);
                // seq is left out of the INSERT column list. The insert's row count is not
                // checked, so any insert that does not throw is reported as a success.
                if (seq == "")
                {
                    Conexao.Executa("INSERT INTO saturno.endereco (matricula, logradouro, num_logradouro, compl_logradouro, bairro, cep, cod_cidade, ponto_referencia) " +
                        "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", associado.Matricula, logradouro, numero, complemento, bairro, cep, cidade, referencia);
                    return "Endereço incluído com sucesso.";
                }
                // Parameter order matters: @p0 is matricula, @p1 is the parsed seq and @p2 to @p8
                // are the new values. A non-numeric seq throws before the command runs.
                if (Conexao.Executa("UPDATE saturno.endereco SET logradouro = @p2, num_logradouro = @p3, compl_logradouro = @p4, bairro = @p5, cep = @p6, " +
                    "cod_cidade = @p7, ponto_referencia = @p8 WHERE matricula = @p0 AND seq = @p1",
                    associado.Matricula, Convert.ToInt32(seq), logradouro, numero, complemento, bairro, cep, cidade, referencia) == 0)
                    return "Endereço não encontrado.";
                return "Endereço alterado com sucesso.";
            }
            catch (Exception ex)
            {
                return "Erro ao gravar o endereço: " + ex.Message;
            }
        }

        public string RealizaManutencaoTelefone(Entidades.Associado associado, string tipo, string dddAntigo, string numeroAntigo,
            string ddd, string numero)
        {
            try
            {
                // An insert happens only when both the old DDD and the old number are empty. If
                // just one of them is empty, the code takes the update path, which then matches
                // rows where that field is empty.
                if (dddAntigo == "" && numeroAntigo == "")
                {
                    Conexao.Executa("INSERT INTO saturno.telefone (matricula, tipo, ddd, numero) VALUES (@p0, @p1, @p2, @p3)",
                        associado.Matricula, tipo, ddd, numero);
                    return "Telefone incluído com sucesso.";
                }
                // The old DDD and number identify the row. Every phone of this matricula with that
                // pair is rewritten, and so is its type.
                if (Conexao.Executa("UPDATE saturno.telefone SET tipo = @p1, ddd = @p2, numero = @p3 WHERE matricula = @p0 AND ddd = @p4 AND numero = @p5",
                    associado.Matricula, tipo, ddd, numero, dddAntigo, numeroAntigo) == 0)
                    return "Telefone não encontrado.";
                return "Telefone alterado com sucesso.";
            }
            catch (Exception ex)
            {
                return "Erro ao gravar o telefone: " + ex.Message;
            }
        }

        public string RealizaManutencaoEmail(Entidades.Associado associado, string emailAntigo, string email)
        {
            try
            {
                // An empty old address means a new e-mail. Otherwise the old address is the key
                // for the update.
                if (emailAntigo == "")
                {
                    Conexao.Executa("INSERT INTO saturno.email (matricula, email) VALUES (@p0, @p1)", associado.Matricula, email);
                    return "Email incluído com sucesso.";
                }
                // Here @p1 is the old address and @p2 is the new one. Every row of this matricula
                // that holds the old address gets the new value.
                if (Conexao.Executa("UPDATE saturno.email SET email = @p2 WHERE matricula = @p0 AND email = @p1",
                    associado.Matricula, emailAntigo, email) == 0)
                    return "Email não encontrado.";
                return "Email alterado com sucesso.";
            }
            catch (Exception ex)
            {
                return "Erro ao gravar o email: " + ex.Message;
            }
        }
    }
}
