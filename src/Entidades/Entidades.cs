/*
 * Plain data objects passed between the pages and the Transacoes classes. Associado is filled in
 * two steps at login, once from each back office, and then reused by the maintenance and report
 * calls along with its address, phone and e-mail lists. Each of the other classes only carries the
 * filter for one query: a matricula plus a year, a competencia or a fundo, or, for the simulation,
 * the requested values. Only the four [Serializable] classes are marked for serialization.
 */
using System;
using System.Collections.Generic;

namespace Entidades
{
    /// <summary>
    /// Associado do fundo, como os back offices Saturno e Tethys o devolvem no login.
    /// </summary>
    [Serializable]
    public class Associado
    {
        public string Matricula;
        public string Cpf;
        /// <summary>
        /// The login queries compare only the Date part of this value, so any time of day is
        /// ignored.
        /// </summary>
        public DateTime DataNascimento;
        public string Nome;
        /// <summary>
        /// Filled with ToString, so a NULL cod_uregi arrives here as an empty string rather than
        /// null.
        /// </summary>
        public string CodUregi;
        public string NomeUregi;
        public bool SimularEmprestimo;
        public decimal Salario;
        /// <summary>
        /// Holds fund codes as text, not fund names. The four lists start out empty so that login
        /// can Clear and refill them.
        /// </summary>
        public List<string> Fundos = new List<string>();
        public List<Endereco> Enderecos = new List<Endereco>();
        public List<Telefone> Telefones = new List<Telefone>();
        public List<Email> Emails = new List<Email>();
    }

    [Serializable]
    public class Endereco
    {
        /// <summary>
        /// An empty Seq makes RealizaManutencaoEndereco insert a new row. Any other value is parsed
        /// with Convert.ToInt32 and selects the row to update.
        /// </summary>
        public string Seq;
        public string Logradouro;
        public string NumLogradouro;
        public string ComplLogradouro;
        public string Bairro;
        public string Cidade;
        /// <summary>
        /// An empty code is saved as NULL by RealizaManutencaoEndereco.
        /// </summary>
        public string CodCidade;
        public string UF;
        public string Cep;
        public string PontoReferencia;
    }

    [Serializable]
    public class Telefone
    {
        public string DddTelefone;
        public string NumTelefone;
        public string Tipo;
    }

    [Serializable]
    public class Email
    {
        public string EmailAssociado;
    }

    public class DemonstrativoIR
    {
        public string Matricula;
        /// <summary>
        /// Selects payments dated from 1 January of Ano up to, but not including, 1 January of Ano
        /// + 1.
        /// </summary>
        public int Ano;
    }

    public class DemonstrativoPag
    {
        public string Matricula;
        /// <summary>
        /// Compared as-is with the stored competencia, which the queries read as six characters,
        /// year then month, and display as MM/yyyy.
        /// </summary>
        public string Competencia;
    }

    public class ExtratoEmprestimo
    {
        public string Matricula;
        /// <summary>
        /// For the statement, "0", an empty string or null lists every fund. The simulation parses
        /// this value with Convert.ToInt32, so it must be numeric there.
        /// </summary>
        public string Fundo;
    }

    public class ExtratoUtilizacao
    {
        public string Matricula;
        public string Competencia;
    }

    public class SimulacaoEmprestimo
    {
        public string Matricula;
        public string Fundo;
        /// <summary>
        /// Only used to compute the consignable margin for the instalment table; it is never read
        /// from the database.
        /// </summary>
        public decimal SalarioLiquido;
        public decimal ValorEmprestimo;
        public int NumeroParcelas;
    }
}
