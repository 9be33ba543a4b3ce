// Stand-in for CrystalDecisions (Crystal Reports), the report engine the portal exports its PDF
// reports with (a renderer: not available here). It reads no .rpt template: ReportDocument keeps the
// template's name, the data sets bound to the report and its subreports and the parameters, and
// ExportToDisk writes a plain PDF that lists them all, row by row, so the figures can be checked.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public enum OpenReportMethod { OpenReportByDefault, OpenReportByTempCopy }

    public enum ExportFormatType { NoFormat, CrystalReport, RichText, WordForWindows, Excel, PortableDocFormat, HTML40 }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        private string nome = "";
        private readonly List<KeyValuePair<string, DataSet>> dados = new List<KeyValuePair<string, DataSet>>();
        private readonly List<KeyValuePair<string, object>> parametros = new List<KeyValuePair<string, object>>();
        private readonly List<ReportDocument> subRelatorios = new List<ReportDocument>();

        /// <summary>
        /// In this stub, Load only keeps the file name and never opens the .rpt, unlike Crystal
        /// Reports, which loads the report definition from that file.
        /// </summary>
        public void Load(string arquivo, OpenReportMethod metodo)
        {
            nome = arquivo.Substring(arquivo.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        public void SetDataSource(DataSet dataSet)
        {
            dados.Add(new KeyValuePair<string, DataSet>(nome, dataSet));
        }

        public ReportDocument OpenSubreport(string nomeSubRelatorio)
        {
            ReportDocument sub = new ReportDocument { nome = nomeSubRelatorio };
            subRelatorios.Add(sub);
            return sub;
        }

        public void SetParameterValue(string nomeParametro, object valor)
        {
            parametros.Add(new KeyValuePair<string, object>(nomeParametro, valor));
        }

        /// <summary>
        /// The format argument is ignored here, so the output is always a plain PDF listing of
        /// parameters and rows. Crystal Reports instead renders the report layout in the requested
        /// format.
        /// </summary>
        public void ExportToDisk(ExportFormatType formato, string arquivo)
        {
            List<string> linhas = new List<string> { "Relatório: " + nome };
            foreach (KeyValuePair<string, object> par in parametros)
                linhas.Add("Parâmetro " + par.Key + ": " + Texto(par.Value));
            Listar(this, linhas);
            foreach (ReportDocument sub in subRelatorios)
                Listar(sub, linhas);
            File.WriteAllBytes(arquivo, Pdf(linhas));
        }

        /// <summary>
        /// Dispose does nothing in this stub, whereas Crystal Reports releases the loaded report's
        /// resources.
        /// </summary>
        public void Dispose() { }

        private static void Listar(ReportDocument doc, List<string> linhas)
        {
            foreach (KeyValuePair<string, DataSet> item in doc.dados)
            {
                if (item.Value == null) continue;
                foreach (DataTable tabela in item.Value.Tables)
                {
                    linhas.Add("");
                    linhas.Add(doc.nome + " - tabela " + tabela.TableName + " (" + tabela.Rows.Count + " linhas)");
                    foreach (DataRow linha in tabela.Rows)
                        linhas.Add(string.Join("; ", tabela.Columns.Cast<DataColumn>().Select(c => c.ColumnName + "=" + Texto(linha[c]))));
                }
            }
        }

        private static string Texto(object valor)
        {
            if (valor is byte[]) return "(imagem de " + ((byte[])valor).Length + " bytes)";
            if (valor is DateTime) return ((DateTime)valor).ToString("dd/MM/yyyy");
            return Convert.ToString(valor);
        }

        /// <summary>Um PDF simples em Courier, 100 caracteres por linha e 70 linhas por página.</summary>
        private static byte[] Pdf(List<string> linhas)
        {
            List<string> quebradas = new List<string>();
            foreach (string linha in linhas)
            {
                // Linhas longas quebram depois de um "; ", e a continuação começa com três espaços.
                string resto = linha;
                while (resto.Length > 100)
                {
                    int corte = resto.LastIndexOf("; ", 99) + 1;
                    if (corte < 10) corte = 100;
                    quebradas.Add(resto.Substring(0, corte));
                    resto = "   " + resto.Substring(corte).TrimStart();
                }
                quebradas.Add(resto);
            }

            List<string> objetos = new List<string>();
            List<int> paginas = new List<int>();
            for (int inicio = 0; inicio < quebradas.Count || inicio == 0; inicio += 70)
            {
                StringBuilder conteudo = new StringBuilder("BT /F1 8 Tf 10 TL 30 810 Td\n");
                foreach (string linha in quebradas.Skip(inicio).Take(70))
                    conteudo.Append("(" + linha.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '\n");
                conteudo.Append("ET");
                objetos.Add("<< /Length " + Encoding.GetEncoding(28591).GetByteCount(conteudo.ToString()) + " >>\nstream\n" + conteudo + "\nendstream");
                objetos.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objetos.Count + 3) + " 0 R >>");
                paginas.Add(objetos.Count + 3);
            }
            objetos.Insert(0, "<< /Type /Catalog /Pages 2 0 R >>");
            objetos.Insert(1, "<< /Type /Pages /Kids [" + string.Join(" ", paginas.Select(p => p + " 0 R")) + "] /Count " + paginas.Count + " >>");
            objetos.Insert(2, "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");

            Encoding latin1 = Encoding.GetEncoding(28591);
            MemoryStream saida = new MemoryStream();
            List<long> posicoes = new List<long>();
            Action<string> escreve = s => { byte[] b = latin1.GetBytes(s); saida.Write(b, 0, b.Length); };
            escreve("%PDF-1.4\n");
            for (int i = 0; i < objetos.Count; i++)
            {
                posicoes.Add(saida.Position);
                escreve((i + 1) + " 0 obj\n" + objetos[i] + "\nendobj\n");
            }
            long xref = saida.Position;
            escreve("xref\n0 " + (objetos.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long p in posicoes)
                escreve(p.ToString("0000000000") + " 00000 n \n");
            escreve("trailer\n<< /Size " + (objetos.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return saida.ToArray();
        }
    }
}
