// Stand-in for Telos, the back-office framework that the portal is built on (not available here).
// It holds only the members that the portal's pages call: the contexts, the collections, the image
// reader, the year-month helper and the Brazilian CPF/CNPJ and CEP checks (which do the real work).
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace Telos { }
namespace Telos.Begin.BLL { }
namespace Telos.Business { }
namespace Telos.Cache { }
namespace Telos.Client.Controls { }
namespace Telos.Core { }
namespace Telos.Exceptions { }
namespace Telos.Fault { }
namespace Telos.Framework { }
namespace Telos.Persistence { }
namespace Telos.Server { }
namespace Telos.Server.ADO.Net { }
namespace Telos.Server.ADO.Net.SQLServer { }
namespace Telos.Server.Compile { }
namespace Telos.Server.Dispatcher { }
namespace Telos.Server.Monitor { }
namespace Telos.Server.Security { }
namespace Telos.Server.Service { }
namespace Telos.Session { }
namespace Telos.Utility { }
namespace Telos.Web.UI { }

namespace Telos.Persistence.Message
{
    public class Logger { }
}

namespace Telos.Collections
{
    public class TelosHashTable : Hashtable
    {
        public TelosHashTable() { }
        public TelosHashTable(int capacidade) : base(capacidade) { }
    }

    public class TelosArrayList : ArrayList
    {
        public TelosArrayList(int capacidade) : base(capacidade) { }
    }
}

namespace Telos.Context
{
    /// <summary>A raiz do site (FullAppPath e FullServerPath), terminada por um separador.</summary>
    public class TelosApplicationContext
    {
        public string FullAppPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar; } }
        public string FullServerPath { get { return FullAppPath; } }
    }
}

namespace Telos.Server.Context
{
    public class TelosSessionContext
    {
        public TelosSessionContext(Telos.Context.TelosApplicationContext application) { Application = application; }
        public object Application { get; private set; }
        public string UserId { get; set; }
        public string UserPassword { get; set; }
        public string UserCulture { get; set; }
    }

    public class TelosThreadContext
    {
        public TelosThreadContext(TelosSessionContext session) { Session = session; }
        public Hashtable CustomValue = new Hashtable();
        public TelosSessionContext Session { get; private set; }
    }
}

namespace Telos.Server.IO
{
    public enum DocumentTypes { Pdf, Html32, Word, Excel, Rtf, Rpt, Text }

    public static class TelosImage
    {
        public static byte[] SerializeAsArray(string caminho, Telos.Server.Context.TelosThreadContext contexto)
        {
            return File.ReadAllBytes(caminho);
        }
    }
}

namespace Telos.Primitive
{
    public static class TelosDate
    {
        /// <summary>O ano e o mês como número aaaaMM.</summary>
        public static int ToYearMonth(DateTime data) { return data.Year * 100 + data.Month; }
    }
}

namespace Telos.Br
{
    /// <summary>CPF (11 dígitos) ou CNPJ (14 dígitos) com os dígitos verificadores conferidos.</summary>
    public class Cnp
    {
        private string digitos = "";

        public Cnp(Telos.Server.Context.TelosThreadContext contexto) { }

        public bool Exists(string valor)
        {
            digitos = new string((valor ?? "").Where(char.IsDigit).ToArray());
            if (digitos.Length == 11)
                return Confere(9, new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 }) && Confere(10, new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 });
            if (digitos.Length == 14)
                return Confere(12, new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }) && Confere(13, new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 });
            return false;
        }

        private bool Confere(int posicao, int[] pesos)
        {
            int soma = 0;
            for (int i = 0; i < pesos.Length; i++)
                soma += (digitos[i] - '0') * pesos[i];
            int resto = soma % 11;
            return digitos[posicao] - '0' == (resto < 2 ? 0 : 11 - resto);
        }

        public string PsFormat()
        {
            if (digitos.Length == 11)
                return Convert.ToUInt64(digitos).ToString(@"000\.000\.000\-00");
            return Convert.ToUInt64(digitos).ToString(@"00\.000\.000\/0000\-00");
        }
    }

    /// <summary>CEP de 8 dígitos.</summary>
    public class CEP
    {
        private string digitos = "";

        public CEP(Telos.Server.Context.TelosThreadContext contexto) { }

        public bool Exists(string valor)
        {
            digitos = new string((valor ?? "").Where(char.IsDigit).ToArray());
            return digitos.Length == 8 && (valor ?? "").Trim().All(c => char.IsDigit(c) || c == '-' || c == '.');
        }

        public string PsFormat() { return digitos.Substring(0, 5) + "-" + digitos.Substring(5); }
    }
}
