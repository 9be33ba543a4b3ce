/*
 * Builds the associate's income-tax statement as a PDF and streams it to the browser. Page_Load
 * returns sessions without a logged-in associado to the login page, enables menu links from the
 * two login flags, stores a new InfoSessao with the Telos context, and derives the template,
 * output and logo folders from it. The click handler fetches loan data and payment data from
 * Transacoes.DemonstrativoIR, copies the payments into typed DataSets and picks a Crystal Reports
 * template. GenerateReport then loads the template and its subreports, applies parameters and
 * exports a uniquely named PDF into the Report folder. The handler reads that file back, writes it
 * to the response and deletes it.
 */
using System;
using System.Configuration;
using System.Data;
using System.Collections;
using System.IO;
using System.Net;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Telos;
using Telos.Collections;
using Telos.Context;
using Telos.Server.Context;
using Telos.Server.IO;
using Entidades;

namespace PortalBelrevex
{
    public class DemonstrativoIR : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.HyperLink principal;
        protected System.Web.UI.WebControls.HyperLink extrato;
        protected System.Web.UI.WebControls.HyperLink segundaVia;
        protected System.Web.UI.WebControls.HyperLink extEmp;
        protected System.Web.UI.WebControls.HyperLink demonstrativo;
        protected System.Web.UI.WebControls.HyperLink simulacao;
        protected System.Web.UI.WebControls.HyperLink demonstPag;
        protected System.Web.UI.WebControls.HyperLink download;
        protected System.Web.UI.WebControls.HyperLink sair;
        protected System.Web.UI.WebControls.TextBox txtMatricula;
        protected System.Web.UI.WebControls.TextBox txtAno;
        protected System.Web.UI.WebControls.Label lblMensagem;
        protected System.Web.UI.WebControls.Button botao;

        /// <summary>
        /// Set in Page_Load and read by DataSetHeader; while it is null, the header gets no logo.
        /// </summary>
        private InfoSessao infoSessao = null;
        /// <summary>
        /// These defaults are replaced in every Page_Load by full paths from the Telos application
        /// context; the click handler runs after Page_Load, so the report code sees the full paths.
        /// </summary>
        private string CAMINHO_RPT = "Rpt";
        private string CAMINHO_REPORT = "Report";
        private string CAMINHO_LOGO = "Imagens";
        /// <summary>
        /// The report being built: created in LoadReportDocument, then disposed and nulled after
        /// export, and disposed in GenerateReport's finally only if the export did not get that
        /// far.
        /// </summary>
        private ReportDocument telosCrtDoc = null;
        private String telosDocumentId = "";
        private String telosFilePath = "";
        /// <summary>
        /// Starts empty on each new page instance; MountFileInfo builds the base name and
        /// SaveReportDocument appends the extension, giving the name GenerateReport returns.
        /// </summary>
        private String telosFileName = "";
        private TelosHashTable documentPars = null; // Parâmetros do documento
        private TelosArrayList documentDefs = null;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Without a logged-in associado the page goes back to the login page;
                // Response.Redirect ends the request, so the cast of the session entry further
                // down is not reached.
                if (Session["Associado"] == null)
                {
                    Response.Redirect("Default.aspx");
                }

                // All menu links start disabled and are then enabled per flag: the first system's
                // flag opens the statement, second copy and IR statement links, and the second
                // system's flag opens the loan statement and simulation links.
                extrato.Enabled = false;
                segundaVia.Enabled = false;
                extEmp.Enabled = false;
                demonstrativo.Enabled = false;
                simulacao.Enabled = false;

                if (Convert.ToBoolean(Session["HabilitadoSaturno"]))
                {
                    extrato.Enabled = true;
                    segundaVia.Enabled = true;
                    demonstrativo.Enabled = true;
                }

                if (Convert.ToBoolean(Session["HabilitadoTethys"]))
                {
                    extEmp.Enabled = true;
                    simulacao.Enabled = true;
                }

                // The associado's own setting decides the simulation link last, overriding
                // whatever the second flag set.
                if (((Entidades.Associado)Session["Associado"]).SimularEmprestimo)
                    simulacao.Enabled = true;
                else
                    simulacao.Enabled = false;

                infoSessao = new InfoSessao();
                Functions funcoes = new Functions();

                infoSessao.Contexto = funcoes.ObtemContexto();
                Session["InfoSessao"] = infoSessao;

                // Templates are read from the server path, exported files go to the app's Report
                // folder and logos come from Estilos\Imagens; each path ends in a backslash
                // because file names are appended to it directly.
                CAMINHO_RPT = ((TelosApplicationContext)infoSessao.Contexto.Session.Application).FullServerPath + "Rpt\\";
                CAMINHO_REPORT = ((TelosApplicationContext)infoSessao.Contexto.Session.Application).FullAppPath + "Report\\";
                CAMINHO_LOGO = ((TelosApplicationContext)infoSessao.Contexto.Session.Application).FullAppPath + "Estilos\\Imagens\\";

                // The registration number comes from the session and the box is locked, so the
                // statement is built for the logged-in associado.
                txtMatricula.Text = ((Entidades.Associado)Session["Associado"]).Matricula;
                txtMatricula.Enabled = false;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        protected void botao_Click(object sender, System.EventArgs e)
        {
            Entidades.DemonstrativoIR demonstrativoIR = new Entidades.DemonstrativoIR();
            DataSet dsSaturno = null;
            DataSet dsSaturnoSub = null;
            DataSet dsTethys = null;

            try
            {
                lblMensagem.Text = "";
                lblMensagem.Visible = false;

                // Validation failures and any later error reach the user through the outer catch
                // as the lblMensagem text.
                if (txtMatricula.Text.Trim().Length == 0) throw new System.Exception("Matrícula deve ser informada.");
                if (txtAno.Text.Trim().Length == 0) throw new System.Exception("Ano de Apresentação deve ser informado.");

                demonstrativoIR.Matricula = txtMatricula.Text.Trim().Length == 0 ? "0" : txtMatricula.Text.Trim();
                // The typed value is the filing year and the statement covers the year before it:
                // 2.024 or 2024 becomes 2024 after dots and slashes are stripped, giving Ano 2023.
                // Non-numeric input makes Convert.ToInt32 throw, and that error is shown as the
                // message.
                demonstrativoIR.Ano = Convert.ToInt32(txtAno.Text.Trim().Replace(".", "").Replace("/", "")) -1;

                Transacoes.DemonstrativoIR objTransacao = new Transacoes.DemonstrativoIR();

                // Both typed DataSets share the nine-column Result layout; the first feeds the
                // main report and the second feeds the dependents' subreports.
                dsSaturno = CriaDataSet();
                dsSaturnoSub = CriaDataSet();

                // Loan data is fetched first; its table count later decides which template is used
                // and whether the financing subreport is attached.
                dsTethys = objTransacao.GeraDemonstrativoEmprestimo(demonstrativoIR);
                
                try
                {
                    PreencheDataSet(objTransacao.GeraDemonstrativo(demonstrativoIR), dsSaturno, dsSaturnoSub);
                }
                catch (Exception ex)
                {
                    // An error whose message contains Nenhum is treated as no payment data and
                    // swallowed, which leaves dsSaturno empty so the loan-only branch can still
                    // run; any other error is rethrown to the outer catch.
                    if (ex.Message.IndexOf("Nenhum") < 0)
                        throw ex;
                }

                TelosHashTable subRelsSaturno = new TelosHashTable(2);

                // Keys are subreport names inside the template, and both dependents' subreports
                // are bound to the same dsSaturnoSub.
                subRelsSaturno.Add("RptPagamentosEfetuadosDep.rpt", dsSaturnoSub);
                subRelsSaturno.Add("RptPagamentosEfetuadosDepSum.rpt", dsSaturnoSub);

                subRelsSaturno.Add("RptSubHeader.rpt", DataSetHeader("Belrevex", "", "Demonstrativo de IR"));
                subRelsSaturno.Add("RptSubHeaderRodape.rpt", DataSetFooter("Rótulo Rodapé", "Versão", "Demonstrativo de IR"));
                // The financing subreport is attached only when loan data came back with at least
                // one table.
                if (dsTethys.Tables.Count > 0)
                    subRelsSaturno.Add("RptSubRelDemonstraIRFinanciamento.rpt", dsTethys);

                // When payment rows exist, the loan data chooses the main template:
                // RptPagamentosEfetuados.rpt when there are loans, or RptPagamentosEfetuadosIR.rpt
                // when there are none.
                if (dsSaturno != null && dsSaturno.Tables.Count > 0 && dsSaturno.Tables[0].Rows.Count > 0)
                {
                    documentDefs = new TelosArrayList(10);
                    documentPars = new TelosHashTable();

                    // Both years go to the template as report parameters, for example
                    // AnoApresentacao "2024" and AnoBase "2023".
                    documentPars["AnoApresentacao"] = txtAno.Text;
                    documentPars["AnoBase"] = demonstrativoIR.Ano.ToString();

                    string novoNome = GenerateReport(dsSaturno, dsTethys.Tables.Count > 0 ? "RptPagamentosEfetuados.rpt" : "RptPagamentosEfetuadosIR.rpt", subRelsSaturno, documentPars);
                    // GenerateReport wrote the file under CAMINHO_REPORT; here it is found again
                    // by mapping Report/ relative to the page, so both paths must resolve to the
                    // same folder.
                    string pathDownload = Server.MapPath(@"Report/" + novoNome);

                    try
                    {
                        WebClient clientDownload = new WebClient();
                        // The exported file is read back whole into memory before it is sent.
                        byte[] arquivo = clientDownload.DownloadData(pathDownload);

                        if (arquivo != null)
                        {
                            Response.ContentType = "application/pdf";
                            Response.AddHeader("content-length", arquivo.Length.ToString());
                            Response.BinaryWrite(arquivo);
                            Response.Flush();
                            Response.SuppressContent = true;
                            // The PDF bytes are already flushed; SuppressContent keeps the page
                            // markup from following them, and Response.End stops the request by
                            // raising ThreadAbortException.
                            Response.End();
                        }
                    }
                    finally
                    {
                        // Runs even when Response.End aborts the request, so the exported file is
                        // removed after each download attempt.
                        File.Delete(pathDownload);
                    }
                }
                else
                {
                    // Without payment rows, a loan-only statement is produced if loan data exists;
                    // with neither, only a message is shown.
                    if (dsTethys != null && dsTethys.Tables.Count > 0)
                    {
                        documentDefs = new TelosArrayList(10);
                        documentPars = new TelosHashTable();

                        documentPars["AnoApresentacao"] = txtAno.Text;
                        documentPars["AnoBase"] = demonstrativoIR.Ano.ToString();

                        // The logo named in the nomeLogomarca setting is embedded only if the file
                        // exists: a byte[] logo column is added to the result table and every row
                        // gets the same image bytes.
                        if (File.Exists(CAMINHO_LOGO + ConfigurationManager.AppSettings["nomeLogomarca"]))
                        {
                            DataColumn newColumn = new DataColumn("logo");

                            newColumn.DataType = typeof(byte[]);
                            dsTethys.Tables["result"].Columns.Add(newColumn);

                            byte[] imgLogo = TelosImage.SerializeAsArray(CAMINHO_LOGO + ConfigurationManager.AppSettings["nomeLogomarca"], ((InfoSessao)Session["InfoSessao"]).Contexto);

                            for (int i = 0; i < dsTethys.Tables["result"].Rows.Count; i++)
                            {
                                dsTethys.Tables["result"].Rows[i]["logo"] = imgLogo;
                            }
                        }

                        // This template is used on its own, with no subreports.
                        string novoNome = GenerateReport(dsTethys, "RptRelDemonstraIRFinanciamento.rpt", null, documentPars);
                        string pathDownload = Server.MapPath(@"Report/" + novoNome);

                        try
                        {
                            WebClient clientDownload = new WebClient();
                            byte[] arquivo = clientDownload.DownloadData(pathDownload);

                            if (arquivo != null)
                            {
                                Response.ContentType = "application/pdf";
                                Response.AddHeader("content-length", arquivo.Length.ToString());
                                Response.BinaryWrite(arquivo);
                                Response.Flush();
                                Response.SuppressContent = true;
                                Response.End();
                            }
                        }
                        finally
                        {
                            File.Delete(pathDownload);
                        }
                    }
                    else
                    {
                        // Reached when the payment data was empty or its error was swallowed and
                        // no loan tables came back.
                        lblMensagem.Text = "Nenhum arquivo gerado!";
                        lblMensagem.Visible = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                lblMensagem.Text = ex.Message;
                lblMensagem.Visible = true;
            }
        }

        /// <summary>
        /// Runs loading, naming and export in that order; MountFileInfo must come before
        /// SaveReportDocument, which appends the extension to the name MountFileInfo built. Format
        /// 0 selects PDF. Returns the bare file name, not the path.
        /// </summary>
        public String GenerateReport(DataSet objSet, String documentName, TelosHashTable subReports, TelosHashTable pars)
        {
            try
            {
                LoadReportDocument(objSet, documentName, subReports, pars);
                MountFileInfo();
                SaveReportDocument(0);
            }
            finally
            {
                // On success the export disposes and nulls the document, so this only disposes it
                // when a step failed before that point.
                if (telosCrtDoc != null) telosCrtDoc.Dispose();
            }

            return telosFileName;
        }

        #region Funções Relatório
        /// <summary>
        /// Carrega o documento e subrelatórios, adicionando as informações contidas nos DataSet's.
        /// </summary>
        /// <param name="objSet">Objeto DataSet com as informações a serem impressas no relatório.</param>
        /// <param name="documentName">Nome do relatório (nome do arquivo com extensão).</param>
        /// <param name="subReports">TelosHashTable com os subrelatórios para o relatório pai.</param>
        /// <param name="pars">TelosHashTable com os parâmetros para o relatório.</param> 
        private void LoadReportDocument(DataSet objSet, String documentName, TelosHashTable subReports, TelosHashTable pars)
        {
            // OpenReportByTempCopy loads from a temporary copy of the template in CAMINHO_RPT; the
            // document name must include its .rpt extension.
            try { telosCrtDoc = new ReportDocument(); telosCrtDoc.Load(CAMINHO_RPT + documentName, OpenReportMethod.OpenReportByTempCopy); }
            catch (Exception e) { throw e; }
            try { telosCrtDoc.SetDataSource(objSet); objSet = null; }
            catch (Exception e) { throw e; }

            if (subReports != null && subReports.Count > 0)
            {
                String strTmpSub = "";
                DataSet tmpSubSet = null;
                ReportDocument objSubDoc;

                // Each entry's key is converted to the subreport name and its value is cast to
                // DataSet, so a value of any other type throws InvalidCastException and ends the
                // load.
                foreach (DictionaryEntry de in subReports)
                {
                    strTmpSub = Convert.ToString(de.Key);
                    tmpSubSet = (DataSet)de.Value;

                    try { objSubDoc = telosCrtDoc.OpenSubreport(strTmpSub); }
                    catch (Exception e) { throw e; }

                    try { objSubDoc.SetDataSource(tmpSubSet); }
                    catch (Exception e) { throw e; }

                    objSubDoc = null;
                    tmpSubSet = null;
                }
            }
            // Parameters are applied last, after the main data source and all subreport data
            // sources are set.
            SetParameters(pars, telosCrtDoc);
        }
        /// <summary>
        /// Configura os parâmetros do relatório de acordo com o que foi configurado na régua de processamento.
        /// </summary>
        /// <param name="pars">TelosHashTable com os parâmetros.</param>
        private void SetParameters(TelosHashTable pars, ReportDocument doc)
        {
            if (pars != null)
            {
                // The enumerator is advanced exactly Count times, once per entry; each key becomes
                // the parameter name and its value is passed as it is.
                System.Collections.IDictionaryEnumerator tmpEnum = pars.GetEnumerator();
                tmpEnum.Reset();

                for (int i = 0; i < pars.Count; i++)
                {
                    tmpEnum.MoveNext();
                    doc.SetParameterValue(Convert.ToString(tmpEnum.Key), tmpEnum.Value);
                }

                tmpEnum = null;
            }
        }
        /// <summary>
        /// Configura as informações para geração do nome do arquivo (Report) que será impresso.
        /// </summary>
        private void MountFileInfo()
        {
            DateTime telosDate = DateTime.Now;

            // Adds the current second and a derived number. At 14:30:45 it is ((14+1)/3 + 30 + 45
            // + 1) * 123 = (5 + 76) * 123 = 9963, giving _45_9963.
            String strSoma = "_" + Convert.ToString(telosDate.Second) + "_" +
                Convert.ToString(((telosDate.Hour + 1) / 3 + telosDate.Minute + telosDate.Second + 1) * 123);

            // With the name and document id fields still empty, this gives portal_45_9963_
            // followed by a 32-hex-digit GUID without hyphens, which keeps names from colliding
            // across concurrent requests; the name has no extension yet.
            telosFileName = "portal" + telosFileName + telosDocumentId + strSoma + "_" + Guid.NewGuid().ToString("N");
            telosFilePath = CAMINHO_REPORT;
        }
        /// <summary>
        /// Converte a informação do relatório no formato adequado.
        /// </summary>
        /// <param name="format">Parâmetro de formato para conversão.</param>
        private void SaveReportDocument(int format)
        {
            ExportFormatType docFormat;
            String strExt;

            // Only code 0 is passed here. Unknown codes fall back to PDF, the same as 0, and code
            // 9 exports with NoFormat under a .txt extension.
            switch (format)
            {
                case 0:
                    docFormat = ExportFormatType.PortableDocFormat;
                    strExt = "pdf";
                    break;
                case 1:
                    docFormat = ExportFormatType.HTML40;
                    strExt = "html";
                    break;
                case 2:
                    docFormat = ExportFormatType.WordForWindows;
                    strExt = "doc";
                    break;
                case 3:
                    docFormat = ExportFormatType.Excel;
                    strExt = "xls";
                    break;
                case 4:
                    docFormat = ExportFormatType.RichText;
                    strExt = "rtf";
                    break;
                case 5:
                    docFormat = ExportFormatType.CrystalReport;
                    strExt = "rpt";
                    break;
                case 9:
                    docFormat = ExportFormatType.NoFormat;
                    strExt = "txt";
                    break;
                default:
                    docFormat = ExportFormatType.PortableDocFormat;
                    strExt = "pdf";
                    break;
            }

            try
            {
                telosFileName += "." + strExt;
                // The file is written to CAMINHO_REPORT; disposing and nulling the document
                // afterwards leaves nothing for GenerateReport's finally to release.
                telosCrtDoc.ExportToDisk(docFormat, CAMINHO_REPORT + telosFileName);
                telosCrtDoc.Dispose();
                telosCrtDoc = null;
            }
            catch (Exception e) { throw e; }
        }

        /// <summary>
        /// Builds the one-row Headers/Header DataSet for the header subreport; the title column
        /// takes its type from the argument, which is a string here.
        /// </summary>
        private DataSet DataSetHeader(String nomeOperadora, String complNomeOperadora, String tituloRelatorio)
        {
            DataSet dataSetHeader = new DataSet("Headers");
            DataTable dataTableHeader = new DataTable("Header");
            DataColumn newColumn = null;
            DataRow newRow = null;

            newColumn = new DataColumn("NomeOperadora", typeof(String));
            dataTableHeader.Columns.Add(newColumn);
            newColumn = new DataColumn("ComplNomeOperadora", typeof(String));
            dataTableHeader.Columns.Add(newColumn);
            newColumn = new DataColumn("LogoMarcaOperadora", typeof(byte[]));
            dataTableHeader.Columns.Add(newColumn);

            newColumn = new DataColumn("TituloRelatorio", tituloRelatorio.GetType());
            dataTableHeader.Columns.Add(newColumn);

            newRow = dataTableHeader.NewRow();

            newRow["NomeOperadora"] = nomeOperadora;
            newRow["ComplNomeOperadora"] = complNomeOperadora;
            // The logo is loaded only when logoeds.jpg exists and Page_Load has set infoSessao;
            // otherwise the column stays DBNull.
            if (File.Exists(CAMINHO_LOGO + "logoeds.jpg") && infoSessao != null)
            {
                newRow["LogoMarcaOperadora"] = TelosImage.SerializeAsArray(CAMINHO_LOGO + "logoeds.jpg", infoSessao.Contexto);
            }

            newRow["TituloRelatorio"] = tituloRelatorio;

            dataTableHeader.Rows.Add(newRow);
            dataSetHeader.Tables.Add(dataTableHeader);

            return dataSetHeader;
        }

        /// <summary>
        /// Builds a one-row Footers/Footer DataSet holding the label, version and report name, all
        /// as strings, for the footer subreport.
        /// </summary>
        private DataSet DataSetFooter(String rotuloRodape, String versao, String nomeRpt)
        {
            DataSet dataSetFooter = new DataSet("Footers");
            DataTable dataTableFooter = new DataTable("Footer");
            DataColumn newColumn = null;
            DataRow newRow = null;

            newColumn = new DataColumn("RotuloRodape", typeof(String));
            dataTableFooter.Columns.Add(newColumn);
            newColumn = new DataColumn("Versao", typeof(String));
            dataTableFooter.Columns.Add(newColumn);
            newColumn = new DataColumn("NomeRpt", typeof(String));
            dataTableFooter.Columns.Add(newColumn);

            newRow = dataTableFooter.NewRow();

            newRow["RotuloRodape"] = rotuloRodape;
            newRow["Versao"] = versao;
            newRow["NomeRpt"] = nomeRpt;

            dataTableFooter.Rows.Add(newRow);
            dataSetFooter.Tables.Add(dataTableFooter);

            return dataSetFooter;
        }

        #endregion

        /// <summary>
        /// Returns a DataSet named Objects with an empty Result table of nine typed columns; the
        /// Contains check would skip a name listed twice.
        /// </summary>
        private DataSet CriaDataSet()
        {
            TelosArrayList array = new TelosArrayList(100);
            DataSet dsRelatorio = new DataSet("Objects");
            DataTable dtRelatorio = new DataTable("Result");

            array.Clear();

            array.Add("Titular");
            array.Add("IncricaoOperadora");
            array.Add("CNP");
            array.Add("Mes");
            array.Add("ValorPago");
            array.Add("ContratoFinanceiro");
            array.Add("DataPagamento");
            array.Add("DataVencimento");
            array.Add("DataNasc");

            for (int i = 0; i < array.Count; i++)
            {
                if (!dtRelatorio.Columns.Contains(Convert.ToString(array[i])))
                {
                    DataColumn dColunaRel = new DataColumn(Convert.ToString(array[i]));

                    switch (Convert.ToString(array[i]))
                    {
                        case "Titular":
                        case "IncricaoOperadora":
                        case "Mes":
                        case "ContratoFinanceiro":
                        case "CNP":
                        // DataNasc is a string so it can hold the already formatted birth date set
                        // in PreencheDataSet.
                        case "DataNasc":
                            dColunaRel.DataType = System.Type.GetType("System.String");
                            break;

                        case "DataPagamento":
                        case "DataVencimento":
                            dColunaRel.DataType = typeof(DateTime);
                            break;

                        case "ValorPago":
                            dColunaRel.DataType = System.Type.GetType("System.Decimal");
                            break;

                    }

                    dtRelatorio.Columns.Add(dColunaRel);
                }
            }

            dsRelatorio.Tables.Add(dtRelatorio);

            return dsRelatorio;
        }

        /// <summary>
        /// Copies rows from the first table of the transaction result into ds and rows from its
        /// SubRel table into dsSub; the main rows leave DataNasc empty.
        /// </summary>
        private void PreencheDataSet(DataSet demonstrativo, DataSet ds, DataSet dsSub)
        {
            DataRow dr = null;

            foreach (DataRow row in demonstrativo.Tables[0].Rows)
            {
                dr = ds.Tables[0].NewRow();

                dr["Titular"] = row["Titular"];
                dr["IncricaoOperadora"] = row["IncricaoOperadora"];
                dr["CNP"] = row["CNP"];
                dr["Mes"] = row["Mes"];
                dr["ValorPago"] = row["ValorPago"];
                dr["ContratoFinanceiro"] = row["ContratoFinanceiro"];
                dr["DataPagamento"] = row["DataPagamento"];
                dr["DataVencimento"] = row["DataVencimento"];

                ds.Tables[0].Rows.Add(dr);
            }

            foreach (DataRow row in demonstrativo.Tables["SubRel"].Rows)
            {
                dr = dsSub.Tables[0].NewRow();

                dr["Titular"] = row["Titular"];
                dr["IncricaoOperadora"] = row["IncricaoOperadora"];
                dr["CNP"] = row["CNP"];
                dr["Mes"] = row["Mes"];
                dr["ValorPago"] = row["ValorPago"];
                dr["ContratoFinanceiro"] = row["ContratoFinanceiro"];
                dr["DataPagamento"] = row["DataPagamento"];
                dr["DataVencimento"] = row["DataVencimento"];

                // Birth dates become short date strings in the server's current culture; DBNull is
                // copied through unchanged.
                if (row["DataNasc"] != System.DBNull.Value)
                    dr["DataNasc"] = Convert.ToDateTime(row["DataNasc"]).ToShortDateString();
                else
                    dr["DataNasc"] = row["DataNasc"];

                dsSub.Tables[0].Rows.Add(dr);
            }
        }

        protected void voltar_Click(object sender, System.EventArgs e)
        {
            // Returns to the main menu page.
            Response.Redirect("Principal.aspx");
        }

    }
}
