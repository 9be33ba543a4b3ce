/*
 * Serves the payment statement page. Each load checks that an associate is in session, enables the
 * menu links the session flags allow, and builds the template, report and logo folder paths from
 * the Telos application context. On submit, botao_Click validates the month, gets the statement
 * rows from the Transacoes layer, copies them into a fixed-column DataSet and passes it, with a
 * one-row header DataSet, to Crystal Reports. The report methods share telosCrtDoc and
 * telosFileName, so they must run in the order Load, MountFileInfo, Save. The exported PDF is then
 * streamed back and deleted.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Transacoes;
using Entidades;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Telos.Business;
using Telos.Collections;
using Telos.Server;
using Telos.Server.IO;
using Telos.Server.Dispatcher;
using Telos.Server.Service;
using Telos.Server.Monitor;
using Telos.Server.Security;
using Telos.Server.ADO.Net;
using Telos.Server.ADO.Net.SQLServer;
using Telos.Context;
using Telos.Utility;
using Telos.Exceptions;
using System.IO;
using System.Web.Configuration;
using System.Net;
using System.Net.Mail;
using Associado = Entidades.Associado;

namespace PortalBelrevex
{
    public partial class DemonstrativoPag : System.Web.UI.Page
    {
        /// <summary>
        /// Filled in Page_Load with the Telos context. DataSetHeader reads its Contexto to
        /// serialize the logo, so Page_Load must run before any report is built.
        /// </summary>
        private InfoSessao infoSessao = null;
        /// <summary>
        /// These defaults are replaced in Page_Load by absolute paths ending in a backslash.
        /// LoadReportDocument, SaveReportDocument and DataSetHeader append file names to them
        /// directly.
        /// </summary>
        private string CAMINHO_RPT = "Rpt";
        private string CAMINHO_REPORT = "Report";
        private string CAMINHO_LOGO = "Imagens";
            
        /// <summary>
        /// Crystal document shared by LoadReportDocument and SaveReportDocument within one
        /// GenerateReport call. SaveReportDocument disposes and clears it after export, and
        /// GenerateReport's finally disposes it if an earlier step failed.
        /// </summary>
        private CrystalDecisions.CrystalReports.Engine.ReportDocument telosCrtDoc = null;
        /// <summary>
        /// Both prefixes start empty on each new page instance, so the name MountFileInfo builds
        /// begins with "portal" followed directly by the time part.
        /// </summary>
        private string telosDocumentId = "";
        private string telosFilePath = "";
        private string telosFileName = "";

        /// <summary>
        /// Both are created fresh in botao_Click before each report. documentPars is passed as the
        /// parameter table to GenerateReport.
        /// </summary>
        private TelosHashTable documentPars = null;
        private TelosArrayList documentDefs = null;

        /// <summary>
        /// Runs on every request, postbacks included, so the link states and folder paths are
        /// rebuilt before botao_Click uses them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Without an associate in session the visitor is sent to Default.aspx. Everything
                // below casts Session["Associado"] and relies on it.
                if (Session["Associado"] == null)
                {
                    Response.Redirect("Default.aspx");
                }

                // All links start disabled and are switched on only by their session flag. The
                // Saturno flag governs three links and the Tethys flag two.
                extrato.Enabled = false;
                segundaVia.Enabled = false;
                extEmp.Enabled = false;
                demonstrativo.Enabled = false;
                simulacao.Enabled = false;
                if (Convert.ToBoolean(Session["HabilitadoSaturno"]) == true)
                {
                    extrato.Enabled = true;
                    segundaVia.Enabled = true;
                    demonstrativo.Enabled = true;
                }
                if (Convert.ToBoolean(Session["HabilitadoTethys"]) == true)
                {
                    extEmp.Enabled = true;
                    simulacao.Enabled = true;
                }
                // The associate's SimularEmprestimo setting has the last word on the simulation
                // link and overrides what the Tethys flag set just above.
                if (((Associado)Session["Associado"]).SimularEmprestimo)
                    simulacao.Enabled = true;
                else
                    simulacao.Enabled = false;

                //recupera as variáveis de ambiente
                infoSessao = new InfoSessao();

                //recupera o contexto
                Functions funcoes = new Functions();
                infoSessao.Contexto = funcoes.ObtemContexto();

                //Salva a infoSessao na Session
                Session["InfoSessao"] = infoSessao;

                // Example: with FullAppPath "C:\Site\" the report folder becomes "C:\Site\Report\"
                // and the logo folder "C:\Site\imgs\". The .rpt templates come from FullServerPath
                // instead.
                CAMINHO_RPT = ((TelosApplicationContext)infoSessao.Contexto.Session.Application).FullServerPath + "Rpt\\";
                CAMINHO_REPORT = ((TelosApplicationContext)infoSessao.Contexto.Session.Application).FullAppPath + "Report\\";
                CAMINHO_LOGO = ((TelosApplicationContext)infoSessao.Contexto.Session.Application).FullAppPath + "imgs\\";


                // Page_Load reloads this from the session on every request and locks the box, so
                // botao_Click always sees the logged-in associate's number.
                txtMatricula.Text = ((Associado)Session["Associado"]).Matricula;
                txtMatricula.Enabled = false;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Builds the statement PDF for the typed month and writes it as the response. Any
        /// exception from validation, the transaction layer or report generation is caught and its
        /// text is shown in lblMensagem.
        /// </summary>
        protected void botao_Click(object sender, EventArgs e)
        {
            Entidades.DemonstrativoPag entDemonstrativo = new Entidades.DemonstrativoPag();
            Transacoes.DemonstrativoPag demonstrativoCmn = new Transacoes.DemonstrativoPag();

            DataSet dsRes = null;

            try
            {
                lblMensagem.Text = "";
                lblMensagem.Visible = false;
                if (txtMatricula.Text.Trim().Length == 0) throw new Exception("Matrícula deve ser informada.");
                if (txtCompetencia.Text.Trim().Length == 0) throw new Exception("Competência deve ser informada.");
                // Dots and slashes are stripped before the length check, so "03/2017", "03.2017"
                // and "032017" all pass, while "3/2017" fails.
                if (txtCompetencia.Text.Trim().Replace(".", "").Replace("/", "").Length != 6) throw new Exception("Competência deve ser informada no formato MM/AAAA.");

                entDemonstrativo.Matricula = (txtMatricula.Text.Trim().Length == 0 ? "0" : txtMatricula.Text.Trim());
                // Reorders MMAAAA into AAAAMM. For example, "03/2017" becomes "032017", then
                // "2017" plus "03" gives "201703".
                entDemonstrativo.Competencia = txtCompetencia.Text.Trim().Replace(".", "").Replace("/", "").Substring(2, 4);
                // With the year first, the numeric comparison that follows orders months
                // correctly, and 201512 is rejected. Letters in the month make Convert.ToInt32
                // throw, and that message reaches the user.
                entDemonstrativo.Competencia += txtCompetencia.Text.Trim().Replace(".", "").Replace("/", "").Substring(0, 2);

                //valida competência
                if (Convert.ToInt32(entDemonstrativo.Competencia) < 201601) throw new Exception("A competência deve ser igual ou posterior a 01/2016");

                // CriaDataSet gives the empty 13-column table. PreencheDataSet fills it from the
                // first table GeraDemonstrativoPag returns; the out message from that call is not
                // used here.
                dsRes = CriaDataSet();//cria a estrutura do cursor


                string _mensagem = "";
                PreencheDataSet(demonstrativoCmn.GeraDemonstrativoPag(entDemonstrativo, out _mensagem), dsRes);


                // When no rows come back, the label shows "Nenhum arquivo gerado!" and no PDF is
                // produced.
                if (dsRes != null && dsRes.Tables.Count > 0 && dsRes.Tables[0].Rows.Count > 0)
                {
                    documentDefs = new TelosArrayList(10);
                    documentPars = new TelosHashTable();
                    // The key must name a sub-report inside the template. Its value is the one-row
                    // header DataSet bound to that sub-report.
                    string _arqFinal = GenerateReport(dsRes, "RptDemonstrativoPagAssociado.rpt", new TelosHashTable { { "RptSubHeader.rpt", DataSetHeader("Belrevex", "", "Demonstrativo de Pagamento") } }, documentPars);

                    // GenerateReport wrote the file under CAMINHO_REPORT, and it is read back
                    // through the site's Report/ mapping, so both must resolve to the same folder.
                    string _arquivo = Server.MapPath("Report/" + _arqFinal);
                    try
                    {
                        WebClient webClient = new WebClient();
                        // WebClient reads the local path as a file URI and returns the whole PDF
                        // in memory.
                        byte[] curFile = webClient.DownloadData(_arquivo);
                        if (curFile != null)
                        {
                            Response.ContentType = "application/pdf";
                            Response.AddHeader("content-length", curFile.Length.ToString());
                            Response.BinaryWrite(curFile);
                            Response.Flush();
                            // Suppressing further content and ending the response keeps the page's
                            // own HTML from being appended to the PDF bytes.
                            Response.SuppressContent = true;
                            Response.End();
                        }
                    }
                    finally
                    {
                        // The finally removes the exported file even when ending the response
                        // interrupts the request, so each PDF stays on disk only for this request.
                        File.Delete(_arquivo);
                    }
                }
                else
                {
                    lblMensagem.Text = "Nenhum arquivo gerado!";
                    lblMensagem.Visible = true;
                }
            }
            catch (Exception ex)
            {
                lblMensagem.Text = ex.Message;
                lblMensagem.Visible = true;
            }
            finally
            {
                if (entDemonstrativo != null) entDemonstrativo = null;
                if (demonstrativoCmn != null) demonstrativoCmn = null;

                // The statement DataSet is disposed whether or not a PDF was produced.
                if (dsRes != null)
                {
                    dsRes.Dispose();
                    dsRes = null;
                }
            }
        }

        protected void voltar_Click(object sender, EventArgs e)
        {
            Response.Redirect("Principal.aspx");
        }

        /// <summary>
        /// Gerar relatório, convertendo o pdf para arquivo
        /// </summary>
        public string GenerateReport(DataSet objSet, string documentName,
            TelosHashTable subReports, TelosHashTable pars)
        {
            try
            {
                // Runs the three report steps in their required order: load and bind, build a
                // unique name, export. The returned name already carries the extension, e.g.
                // "portal_45_9963_" plus 32 hex digits plus ".pdf".
                LoadReportDocument(objSet, documentName, subReports, pars);
                MountFileInfo();
                SaveReportDocument(DocumentTypes.Pdf);
            }
            finally
            {
                // On success SaveReportDocument has already disposed and cleared the document, so
                // this disposes it only when loading or export failed.
                if (this.telosCrtDoc != null) this.telosCrtDoc.Dispose();
            }

           
            return this.telosFileName;
        }

        /// <summary>
        /// Loads the template and binds the main and sub-report data into telosCrtDoc. It must run
        /// before SaveReportDocument, which exports whatever that field holds.
        /// </summary>
        private void LoadReportDocument(DataSet objSet, string documentName,
            TelosHashTable subReports, TelosHashTable pars)
        {
            try
            {
                this.telosCrtDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                // Templates are read from CAMINHO_RPT. OpenReportByTempCopy makes Crystal work
                // from a temporary copy of the .rpt file.
                this.telosCrtDoc.Load(CAMINHO_RPT + @documentName, CrystalDecisions.Shared.OpenReportMethod.OpenReportByTempCopy);
            }
            catch (Exception e)
            {
                throw e;
            }

            try
            {
                this.telosCrtDoc.SetDataSource(objSet);

                objSet = null;
            }
            catch (Exception e)
            {
                throw e;
            }

            if (subReports != null &&
                subReports.Count > 0)
            {
                string subReportName = "";
                DataSet subReportSet = null;
                CrystalDecisions.CrystalReports.Engine.ReportDocument subReportDoc;

                // Each entry pairs a sub-report name with its DataSet. A name missing from the
                // template makes OpenSubreport throw, and a value that is not a DataSet fails the
                // cast.
                foreach (DictionaryEntry de in subReports)
                {
                    subReportName = Convert.ToString(de.Key);
                    subReportSet = (DataSet)de.Value;

                    try
                    {
                        subReportDoc = this.telosCrtDoc.OpenSubreport(subReportName);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }

                    try
                    {
                        subReportDoc.SetDataSource(subReportSet);
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }

                    subReportDoc = null;
                    subReportSet = null;
                }
            }
        }

        /// <summary>
        /// Copies each key/value of pars into the report parameters by name, walking the enumerator
        /// exactly Count times. A null table sets nothing.
        /// </summary>
        private void SetParameters(TelosHashTable pars, ReportDocument doc)
        {
            if (pars != null)
            {
                IDictionaryEnumerator enumerator = pars.GetEnumerator();
                enumerator.Reset();

                for (int p = 0; p < pars.Count; p++)
                {
                    enumerator.MoveNext();
                    doc.SetParameterValue(Convert.ToString(enumerator.Key), enumerator.Value);
                }

                enumerator = null;
            }
        }

        /// <summary>
        /// Builds the base file name from the clock plus a GUID; the 32-digit GUID is what keeps
        /// names unique. At 14:30:45: second 45, (15/3)+30+45+1 = 81, times 123 gives 9963, so the
        /// name starts "portal_45_9963_".
        /// </summary>
        private void MountFileInfo()
        {
            DateTime agora = DateTime.Now;
            string agoraStr = "_" + Convert.ToString(agora.Second) +
                "_" + Convert.ToString((((agora.Hour + 1) / 3) + agora.Minute + agora.Second + 1) * 123);
            this.telosFileName = "portal" + this.telosFileName + this.telosDocumentId +
                agoraStr + "_" + Guid.NewGuid().ToString("N");

            this.telosFilePath = CAMINHO_REPORT;
        }

        /// <summary>
        /// Realiza a exportacao (geracao no disco) do report
        /// </summary>
        /// <param name="format">formato numerico do report</param>
        private void SaveReportDocument(DocumentTypes format)
        {
            // Maps the requested type to a Crystal export format and file extension. Any value not
            // listed falls back to PDF.
            ExportFormatType docFormat;
            string fileExt;

            switch (format)
            {
                case DocumentTypes.Pdf:
                    docFormat = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
                    fileExt = "pdf";
                    break;
                case DocumentTypes.Html32:
                    docFormat = CrystalDecisions.Shared.ExportFormatType.HTML40;
                    fileExt = "html";
                    break;
                case DocumentTypes.Word:
                    docFormat = CrystalDecisions.Shared.ExportFormatType.WordForWindows;
                    fileExt = "doc";
                    break;
                case DocumentTypes.Excel:
                    docFormat = CrystalDecisions.Shared.ExportFormatType.Excel;
                    fileExt = "xls";
                    break;
                case DocumentTypes.Rtf:
                    docFormat = CrystalDecisions.Shared.ExportFormatType.RichText;
                    fileExt = "rtf";
                    break;
                case DocumentTypes.Rpt:
                    docFormat = CrystalDecisions.Shared.ExportFormatType.CrystalReport;
                    fileExt = "rpt";
                    break;
                case DocumentTypes.Text:
                    docFormat = CrystalDecisions.Shared.ExportFormatType.NoFormat;
                    fileExt = "txt";
                    break;
                default:
                    docFormat = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
                    fileExt = "pdf";
                    break;
            }

            try
            {
                // The extension is appended to telosFileName itself, so the name GenerateReport
                // returns already ends in it.
                this.telosFileName = this.telosFileName + "." + fileExt;

                this.telosCrtDoc.ExportToDisk(docFormat,
                    this.CAMINHO_REPORT + this.telosFileName);

                // Disposed and cleared here, so GenerateReport's finally finds null and skips its
                // own dispose.
                this.telosCrtDoc.Dispose();
                this.telosCrtDoc = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the "Headers" DataSet with one "Header" row: operator name, name complement, logo
        /// bytes and report title.
        /// </summary>
        private DataSet DataSetHeader(string nomeOperadora, string complNomeOperadora, string tituloRelatorio)
        {
            DataSet dsHeader = new DataSet("Headers");
            DataTable dt = new DataTable("Header");
            DataColumn dc = null;
            DataRow drNovaLinha = null;

            //Colunas
            dc = new DataColumn("NomeOperadora", typeof(string));
            dt.Columns.Add(dc);
            dc = new DataColumn("ComplNomeOperadora", typeof(string));
            dt.Columns.Add(dc);
            dc = new DataColumn("LogoMarcaOperadora", typeof(byte[]));
            dt.Columns.Add(dc);
            // The column type comes from the title's runtime type, so tituloRelatorio must not be
            // null.
            dc = new DataColumn("TituloRelatorio", tituloRelatorio.GetType());
            dt.Columns.Add(dc);

            //Linhas
            drNovaLinha = dt.NewRow();
            drNovaLinha["NomeOperadora"] = nomeOperadora;
            drNovaLinha["ComplNomeOperadora"] = complNomeOperadora;
            // When the logo file is missing, the column stays DBNull. CAMINHO_LOGO must already
            // hold the imgs folder set in Page_Load.
            if (File.Exists(CAMINHO_LOGO + "logo_operadora.jpg"))
            {
                drNovaLinha["LogoMarcaOperadora"] = TelosImage.SerializeAsArray(
                    CAMINHO_LOGO + "logo_operadora.jpg", this.infoSessao.Contexto);
            }
            drNovaLinha["TituloRelatorio"] = tituloRelatorio;
            dt.Rows.Add(drNovaLinha);

            dsHeader.Tables.Add(dt);
            return dsHeader;
        }

        /// <summary>
        /// Creates the empty "Result" table with 13 string columns; the Contains check skips any
        /// repeated name. PreencheDataSet writes to exactly these names.
        /// </summary>
        private DataSet CriaDataSet()
        {
            TelosArrayList colunas = new TelosArrayList(100);
            DataSet result = new DataSet("Objects");
            DataTable dtResult = new DataTable("Result");

            colunas.Clear();
            colunas.Add("Matricula");
            colunas.Add("NomeTitular");
            colunas.Add("CPF");
            colunas.Add("Email");
            colunas.Add("Telefone");
            colunas.Add("Endereco");
            colunas.Add("Competencia");
            colunas.Add("MensalidadeTitular");
            colunas.Add("MensalidadeDependente");
            colunas.Add("TaxaUnimed");
            colunas.Add("Coparticipacao");
            colunas.Add("Odontologia");
            colunas.Add("SeguroVida");


            DataColumn dc;
            for (int i = 0; i < colunas.Count; i++)
            {
                if (!dtResult.Columns.Contains(Convert.ToString(colunas[i])))
                {
                    dc = new DataColumn(Convert.ToString(colunas[i]));
                    dtResult.Columns.Add(dc);
                }
            }
            result.Tables.Add(dtResult);
            return result;
        }

        /// <summary>
        /// Copies each row of dsResposta's first table into ds, column by column. A missing source
        /// column, or a null dsResposta, throws, and botao_Click turns that into the label message.
        /// </summary>
        private void PreencheDataSet(DataSet dsResposta, DataSet ds)
        {
            DataRow dr = null;
            //Existe retorno de registros
            foreach (DataRow rw in dsResposta.Tables[0].Rows)
            {
                dr = ds.Tables[0].NewRow();
                dr["Matricula"] = rw["Matricula"];
                dr["NomeTitular"] = rw["NomeTitular"];
                dr["CPF"] = rw["CPF"];
                dr["Email"] = rw["Email"];
                dr["Telefone"] = rw["Telefone"];
                dr["Endereco"] = rw["Endereco"];
                dr["Competencia"] = rw["Competencia"];
                dr["MensalidadeTitular"] = rw["MensalidadeTitular"];
                dr["MensalidadeDependente"] = rw["MensalidadeDependente"];
                dr["TaxaUnimed"] = rw["TaxaUnimed"];
                dr["Coparticipacao"] = rw["Coparticipacao"];
                dr["Odontologia"] = rw["Odontologia"];
                dr["SeguroVida"] = rw["SeguroVida"];

                ds.Tables[0].Rows.Add(dr);
            }
        }
    }
}
