/*
 * Builds a loan-statement PDF for the signed-in associate and sends it to the browser. Page_Load
 * checks the session, sets the menu links, stores a new InfoSessao and turns the report folder
 * names into full paths. On the first request it also fills the fund list. botao_Click fetches
 * statement rows for the registration number and fund, copies them into a typed table and adds
 * one-row header and footer datasets for the subreports. It then calls GenerateReport, which loads
 * the template, binds data and parameters, names the file and exports it; the file is streamed
 * back and deleted.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Net;
using System.IO;

using Telos;
using Telos.Collections;
using Telos.Server.IO;
using Entidades;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace PortalBelrevex
{
	public class ExtratoEmprestimo : System.Web.UI.Page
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
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Label lblMensagem;
		protected System.Web.UI.WebControls.Button botao;

		/// <summary>
		/// Set by every Page_Load; DataSetHeader reads its Contexto to load the logo, so it is null
		/// until Page_Load has run.
		/// </summary>
		private InfoSessao infoSessao = null;

		/// <summary>
		/// These hold only folder names until Page_Load replaces each with a full path ending in a
		/// backslash: templates, export output and images. The image folder becomes imgs, not
		/// Imagens.
		/// </summary>
		private string CAMINHO_RPT = "Rpt";
        private string CAMINHO_REPORT = "Report";
        private string CAMINHO_LOGO = "Imagens";

        /// <summary>
        /// Lives from LoadReportDocument to SaveReportDocument, which disposes it and sets it to
        /// null; GenerateReport's finally disposes it only when a step failed before that.
        /// </summary>
        private ReportDocument telosCrtDoc = null;       //ReportDocument utilizado para criar o relatorio

        private string telosDocumentId = "";             //Identificador do documento 
        private string telosFilePath = "";               //Path do Documento
        private string telosFileName = "";               //Nome do relatorio

        /// <summary>
        /// Filled in botao_Click with the two main-report parameters and handed to SetParameters.
        /// </summary>
        private TelosHashTable documentPars = null;      //Parametros do Relatorio principal
        private TelosArrayList documentDefs = null;      //Definicoes do Relatorio

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Response.Redirect ends the request, so the code below runs only when an
				// associate is in session.
				if(Session["Associado"] == null)
				{
					Response.Redirect("Default.aspx");
				}

				// Every link starts disabled and each session flag enables its own group;
				// Convert.ToBoolean gives false for a missing flag.
				extrato.Enabled=false;
				segundaVia.Enabled=false;
				extEmp.Enabled=false;
				demonstrativo.Enabled=false;
				simulacao.Enabled=false;
				if(Convert.ToBoolean(Session["HabilitadoSaturno"]))
				{
					extrato.Enabled=true;
					segundaVia.Enabled=true;
					demonstrativo.Enabled=true;
				}
				if(Convert.ToBoolean(Session["HabilitadoTethys"]))
				{
					extEmp.Enabled=true;
					simulacao.Enabled=true;
				}
				// SimularEmprestimo overrides the Tethys flag for the simulation link: with
				// HabilitadoTethys true but SimularEmprestimo false, the link ends up disabled.
				if(((Associado)Session["Associado"]).SimularEmprestimo)
					simulacao.Enabled=true;
				else
					simulacao.Enabled=false;  


				infoSessao = new InfoSessao();
				Functions objFunctions = new Functions();

				infoSessao.Contexto = objFunctions.ObtemContexto();
				Session["InfoSessao"] = infoSessao;

				// Runs on every request, postbacks included, because each request gets a new page
				// instance whose fields start as bare folder names; the click handler and report
				// helpers need these full paths.
				this.CAMINHO_RPT = ((Telos.Context.TelosApplicationContext)infoSessao.Contexto.Session.Application).FullServerPath + "Rpt\\";
				this.CAMINHO_REPORT = ((Telos.Context.TelosApplicationContext)infoSessao.Contexto.Session.Application).FullAppPath + "Report\\";
				this.CAMINHO_LOGO = ((Telos.Context.TelosApplicationContext)infoSessao.Contexto.Session.Application).FullAppPath + "imgs\\";
				
				// The number is reset from the session on every request, so botao_Click reads the
				// session value; its empty check fails only when that value is empty.
				txtMatricula.Text = ((Associado)Session["Associado"]).Matricula;
				txtMatricula.Enabled = false;

				// Filled only on the first request, so a postback keeps the user's fund choice
				// instead of resetting it to the default item.
				if (!IsPostBack)
					preencheFundos();
			}
			catch(Exception)
			{
				throw;
			}
		}

		protected void botao_Click(object sender, System.EventArgs e)
		{
			Entidades.ExtratoEmprestimo extratoEmp = new Entidades.ExtratoEmprestimo();
			DataSet dsResult = null;
			try
			{				
				lblMensagem.Text = "";
				lblMensagem.Visible = false;

				// Every failure in this handler, this check included, ends in the catch below and
				// is shown in lblMensagem.
				if (txtMatricula.Text.Trim().Length == 0)
					throw new Exception("Matrícula deve ser informada.");

				extratoEmp.Matricula = (txtMatricula.Text.Trim().Length == 0 ? "0" : txtMatricula.Text.Trim());
								
				if (DropDownList1.SelectedValue == "")
					extratoEmp.Fundo = "";
				else
					extratoEmp.Fundo = DropDownList1.SelectedValue;
				
				Transacoes.ExtratoEmprestimo objTransacao = new Transacoes.ExtratoEmprestimo();

				// gera dataset final
				dsResult = CriaDataSet();
				// The report binds to the typed "Result" table built by CriaDataSet, not to the
				// raw transaction result.
				PreencheDataSet(objTransacao.GeraExtratoEmprestimo(extratoEmp), dsResult);

				// Keys are subreport names inside the main template and values are their one-row
				// datasets. LoadReportDocument opens each subreport by its key, so a name the
				// template lacks makes the load throw.
				TelosHashTable subReports = new TelosHashTable(2);
					
				DataSet dsHeader = DataSetHeader("Belrevex", "", "Extrato de Empréstimo");
				subReports.Add("RptSubHeader.rpt", dsHeader);
				DataSet dsFooter = DataSetFooter("Rótulo Rodapé", "Versão", "Extrato de Empréstimo");  
				subReports.Add("RptSubHeaderRodape.rpt", dsFooter);

				// With no rows, no report is built and only a message is shown.
				if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0)
				{					
					//Cria ArrayList para definições do Relatório
					this.documentDefs = new TelosArrayList(10);
					//Cria TelosHashTable para parâmetros do Relatorio Principal
					this.documentPars = new TelosHashTable();
					this.documentPars["NomeOperadora"] = "Belrevex";
					this.documentPars["ComplNomeOperadora"] = "";
					//Gera o report
					string strFileReport = this.GenerateReport(dsResult, "RptExtratoEmpAssociado.rpt", subReports, this.documentPars);
					// GenerateReport returns only the file name with its extension; the bytes are
					// read back through the "Report" folder mapped relative to this page.
					string strPath = Server.MapPath("Report/" + strFileReport);

					try
					{
						WebClient objWC = new WebClient();
						byte[] nBytes = objWC.DownloadData(strPath);
						if (nBytes != null)
						{
							// The PDF becomes the whole response; Response.End stops the page so
							// no page markup follows the file bytes.
							Response.ContentType = "application/pdf";
							Response.AddHeader("content-length", nBytes.Length.ToString());
							Response.BinaryWrite(nBytes);
							Response.Flush();
							Response.SuppressContent = true;
							Response.End();
						}

					}
					finally
					{
						// finally also runs when Response.End aborts the request, so the exported
						// file is removed after sending as well as after a failed read.
						System.IO.File.Delete(strPath);
					}
				}
				else
				{
					lblMensagem.Text = "Nenhum arquivo gerado!";
					lblMensagem.Visible = true;
				}
			}
			catch(Exception exc)
			{
				lblMensagem.Text = exc.Message;
				lblMensagem.Visible = true;
			}
		}

		/// <summary>
		/// Lists the associate's "fundos" rows with Nome as text and AutoId as value, and
		/// preselects the item whose AutoId is "0". For AutoIds 5, 0, 7 the index is 1. With no "0"
		/// the first item stays selected, and with several the last one wins. Any failure is
		/// rethrown with a fixed message and the original as the inner exception.
		/// </summary>
		private void preencheFundos()
		{
			Transacoes.Fundos objFundo = new Transacoes.Fundos();
			DataSet dsFundos = null;
			int nIndice = 0;
			int nItem = 0;

			try
			{
				dsFundos = objFundo.RetornaFundos((Associado)Session["Associado"]);
				foreach(DataRow dr in dsFundos.Tables["fundos"].Rows) 
				{
					DropDownList1.Items.Add(new System.Web.UI.WebControls.ListItem(dr["Nome"].ToString(),dr["AutoId"].ToString()));
					if (dr["AutoId"].ToString() == "0") 
						nIndice = nItem;
					nItem++;
				}

				DropDownList1.SelectedIndex = nIndice;
			}
			catch(Exception exc)
			{
				throw new Exception("Problemas no preenchimento dos Fundos do Associado.", exc);
			}
		}

		/// <summary>
		/// Runs the report steps in order: load and bind, build a file name, export as PDF (format
		/// 0). The name returned is the one MountFileInfo builds plus the ".pdf" that
		/// SaveReportDocument appends.
		/// </summary>
		public string GenerateReport(DataSet objSet, string documentName, TelosHashTable subReports, TelosHashTable pars)
        {
            try
            {
                this.LoadReportDocument(objSet, documentName, subReports, pars);
                this.MountFileInfo();
                this.SaveReportDocument(0);
            }
            finally
            {
                // After a successful export the field is already null, so this disposes only a
                // document left behind by a failed step.
                if (this.telosCrtDoc != null) this.telosCrtDoc.Dispose();
            }
            return this.telosFileName;
        }

        /// <summary>
        /// Loads the template from CAMINHO_RPT and binds the main dataset, then opens each named
        /// subreport and binds its dataset. Parameters are applied last, after every data source.
        /// Each catch rethrows, so a partly loaded document stays in telosCrtDoc for GenerateReport
        /// to dispose.
        /// </summary>
        private void LoadReportDocument(DataSet objSet, string documentName, TelosHashTable subReports, TelosHashTable pars)
        {
			try 
            {
                this.telosCrtDoc = new ReportDocument();
                this.telosCrtDoc.Load(this.CAMINHO_RPT + documentName, OpenReportMethod.OpenReportByTempCopy);
            }
            catch(System.Exception e) 
            {
                throw e;
            }

            try 
            {
                this.telosCrtDoc.SetDataSource(objSet);
                objSet = null;
            }
            catch(System.Exception e) 
            {
                throw e;
            }

            // A null or empty table leaves the subreports with no data bound here.
            if (subReports != null &&
                subReports.Count > 0)
            {
                string strSubReportKey= "";
                DataSet dsData = null;
                ReportDocument subReportDocument;

                foreach(DictionaryEntry de in subReports)
                {
                    strSubReportKey = Convert.ToString(de.Key);
                    dsData = (DataSet)(de.Value);

                    try 
                    {
                        subReportDocument = this.telosCrtDoc.OpenSubreport(strSubReportKey);
                    }
                    catch(System.Exception e) 
                    {
                        throw e;
                    }

                    try 
                    {
                        subReportDocument.SetDataSource(dsData);
                    }
                    catch(System.Exception e) 
                    {
                        throw e;
                    }
                    
                    subReportDocument = null;
                    dsData = null;
                }
            }
            this.SetParameters(pars, this.telosCrtDoc);
        }

        /// <summary>
        /// Advances the enumerator exactly Count times, using each key as the parameter name and
        /// its value as the parameter value; a null table sets nothing.
        /// </summary>
        private void SetParameters(TelosHashTable pars, ReportDocument doc)
        {
            if (pars != null)
            {
                System.Collections.IDictionaryEnumerator enumerator = pars.GetEnumerator();
                enumerator.Reset();
                for (int i=0;i < pars.Count;i++)
                {
                    enumerator.MoveNext();
                    doc.SetParameterValue(Convert.ToString(enumerator.Key), enumerator.Value);
                }
                enumerator = null;
            }
        }

        private void MountFileInfo()
        {
            DateTime dtNow = DateTime.Now;
            // Worked example at 14:30:45: (14+1)/3 = 5, 5+30+45+1 = 81, 81*123 = 9963, giving
            // "_45_9963". Two requests at the same time of day get the same suffix, so a new
            // Guid follows it.
            string strUniqueId = "_" + Convert.ToString(dtNow.Second) + "_" + Convert.ToString((((dtNow.Hour + 1) / 3) + dtNow.Minute + dtNow.Second + 1) * 123);
            // On a fresh page instance both fields are empty, so the name becomes
            // "portal_45_9963_" and the Guid.
            this.telosFileName = "portal" + this.telosFileName + this.telosDocumentId + strUniqueId + "_" + Guid.NewGuid().ToString("N");
            this.telosFilePath = this.CAMINHO_REPORT;
        }

        /// <summary>
        /// Maps a format code to an export type and extension; any code not listed falls to the
        /// default, so code 7 exports a "pdf" file just like code 0.
        /// </summary>
        private void SaveReportDocument(int format)
        {
            ExportFormatType enExtFormatType;
            string strExtension;

            switch (format)
            {
                //case 0: PDF: Portable Document Format (Exportação original)
                case 0:
                default: enExtFormatType = ExportFormatType.PortableDocFormat;
                    strExtension = "pdf";
                    break;
                //case 1: HTML40: CrystalReports Hypertext Markup Language Format version 4.0
                case 1: enExtFormatType = ExportFormatType.HTML40;
                    strExtension = "html";               
                    break;
                //case 2: WordForWindows: CrystalReports Word for Windows (DOC) Format
                case 2: enExtFormatType = ExportFormatType.WordForWindows;
                    strExtension = "doc";
                    break;
                //case 3: Excel: CrystalReports Excel (XLS) Format
                case 3: enExtFormatType = ExportFormatType.Excel;
                    strExtension = "xls";
                    break;
                //case 4: RichText: CrystalReports Rich Text Format (RTF)
                case 4: enExtFormatType = ExportFormatType.RichText;
                    strExtension = "rtf";
                    break;
                //case 5: CrystalReport: A CrystalReport
                case 5: enExtFormatType = ExportFormatType.CrystalReport;
                    strExtension = "rpt";
                    break;
                case 9: enExtFormatType = ExportFormatType.NoFormat;
                    strExtension = "txt";
                    break;
            }

            try 
            {
                // Appending the extension to the stored name is what lets GenerateReport return
                // the full file name; the file is written under CAMINHO_REPORT.
                this.telosFileName = this.telosFileName + "." + strExtension;
                this.telosCrtDoc.ExportToDisk(enExtFormatType,this.CAMINHO_REPORT + this.telosFileName);
                // Released right after export and nulled, so GenerateReport's finally does not
                // dispose it again.
                this.telosCrtDoc.Dispose();
                this.telosCrtDoc = null;
            }
            catch(System.Exception e) 
            {
                throw e; 
            }
        }

		/// <summary>
		/// Builds dataset "Headers" with one row in table "Header" for the header subreport. The
		/// logo column gets image bytes only when logo_operadora.jpg exists in CAMINHO_LOGO;
		/// otherwise it stays DBNull. Loading the image uses infoSessao's context, set by
		/// Page_Load.
		/// </summary>
		private DataSet DataSetHeader(string nomeOperadora, string complNomeOperadora, string tituloRelatorio) 
		{
			DataSet dsHeaders = new DataSet("Headers"); 
			DataTable dtbHeader = new DataTable("Header");

			DataColumn dtbCol = null;
			DataRow dtbRow = null;
			
			//Coluna: NomeOperadora
			dtbCol = new DataColumn("NomeOperadora", typeof(string));
			dtbHeader.Columns.Add(dtbCol);

			//Coluna: ComplNomeOperadora
			dtbCol = new DataColumn("ComplNomeOperadora", typeof(string));
			dtbHeader.Columns.Add(dtbCol);

			//Coluna: LogoMarcaOperadora
			dtbCol = new DataColumn("LogoMarcaOperadora", typeof(byte[]));
			dtbHeader.Columns.Add(dtbCol);

			//Coluna: TituloRelatorio
			dtbCol = new DataColumn("TituloRelatorio", tituloRelatorio.GetType());
			dtbHeader.Columns.Add(dtbCol);

			//Linha simples com os headers
			dtbRow = dtbHeader.NewRow();
			dtbRow["NomeOperadora"] = nomeOperadora;
			dtbRow["ComplNomeOperadora"] = complNomeOperadora;
			if (System.IO.File.Exists(this.CAMINHO_LOGO + "logo_operadora.jpg"))
			{
				dtbRow["LogoMarcaOperadora"] = Telos.Server.IO.TelosImage.SerializeAsArray(this.CAMINHO_LOGO + "logo_operadora.jpg", this.infoSessao.Contexto);
			}
			dtbRow["TituloRelatorio"] = tituloRelatorio;
			//Adiciona a linha simples no dtbHeader
			dtbHeader.Rows.Add(dtbRow);

			//Adiciona o dtbHeader no dsHeaders
			dsHeaders.Tables.Add(dtbHeader);

			return dsHeaders;
		}

		/// <summary>
		/// Builds dataset "Footers" with one row in table "Footer" holding the three arguments as
		/// strings for the footer subreport.
		/// </summary>
		private DataSet DataSetFooter(string rotuloRodape, string versao, string nomeRpt) 
		{
			DataSet dsFooters = new DataSet("Footers"); 
			DataTable dtbFooter = new DataTable("Footer");

			DataColumn dtbCol = null;
			DataRow dtbRow = null;
			
			//Coluna: RotuloRodape
			dtbCol = new DataColumn("RotuloRodape", typeof(string));
			dtbFooter.Columns.Add(dtbCol);

			//Coluna: Versao
			dtbCol = new DataColumn("Versao", typeof(string));
			dtbFooter.Columns.Add(dtbCol);

			//Coluna: NomeRpt
			dtbCol = new DataColumn("NomeRpt", typeof(string));
			dtbFooter.Columns.Add(dtbCol);

			//Linha simples com os footers
			dtbRow = dtbFooter.NewRow();
			dtbRow["RotuloRodape"] = rotuloRodape;
			dtbRow["Versao"] = versao;
			dtbRow["NomeRpt"] = nomeRpt;
			//Adiciona a linha simples no dtbFooter
			dtbFooter.Rows.Add(dtbRow);

			//Adiciona o dtbFooter no dsFooters
			dsFooters.Tables.Add(dtbFooter);

			return dsFooters;
		}

		/// <summary>
		/// Builds the empty typed "Result" table the main report binds to: strings, Int32 counts,
		/// DateTime dates and Decimal amounts. A name already present is skipped, so a repeated
		/// name would not add a second column.
		/// </summary>
		private DataSet CriaDataSet()
		{
			TelosArrayList colunas = new TelosArrayList(100);
			DataSet temp = new DataSet("Objects");
			DataTable table = new DataTable("Result");

			colunas.Clear();
			colunas.Add("Associado");
			colunas.Add("Fundo");
			colunas.Add("Emprestimo");
			colunas.Add("DataSolicitacao");
			colunas.Add("DataConcessao");
			colunas.Add("ValorSolicitado");
			colunas.Add("ValorConcedido");
			colunas.Add("Status");
			colunas.Add("Amortizacao");
			// "Amotizacao" is a column of its own; PreencheDataSet fills it with the same value as
			// Amortizacao.
			colunas.Add("Amotizacao");
			colunas.Add("TR");
			colunas.Add("Taxas");
			colunas.Add("NumParcelas");
			colunas.Add("Total");
			colunas.Add("QtdParcelas"); 
			colunas.Add("ValorParcela"); 
			colunas.Add("Valor");   

			for (int i=0; i < colunas.Count; i++)
			{
				if (!(table.Columns.Contains(Convert.ToString(colunas[i]))))
				{
					DataColumn col = new DataColumn(Convert.ToString(colunas[i]));
					switch (Convert.ToString(colunas[i]))
					{
						case "Associado":
						case "Fundo":  
						{
							col.DataType = System.Type.GetType("System.String");
							break;
						}
						case "Emprestimo":
						case "Status":
						case "NumParcelas":
						{
							col.DataType = System.Type.GetType("System.Int32");
							break;
						}

						case "DataSolicitacao": 
						case "DataConcessao":
						{
							col.DataType = typeof(DateTime);
							break;
						}
						case "ValorSolicitado":
						case "ValorConcedido":
						case "Amortizacao":
						case "Amotizacao":
						case "TR":
						case "Taxas":
						case "Total":
						case "ValorParcela":  
						case "Valor":                                 
						{
							col.DataType = System.Type.GetType("System.Decimal");
							break;
						}
						case "QtdParcelas":
						{
							// QtdParcelas takes whatever type TelosDate.ToYearMonth returns, not a
							// number type.
							col.DataType = Telos.Primitive.TelosDate.ToYearMonth(DateTime.Now).GetType();
							break;
						}

					}
					table.Columns.Add(col);
				}
			}
			temp.Tables.Add(table);

			return temp;
		}

		/// <summary>
		/// Copies each row of util's first table into ds's first table by column name.
		/// DataSolicitacao, ValorSolicitado, TR and Total are never set, so they stay DBNull. A
		/// missing source column, or a value that can't be converted to the column type from
		/// CriaDataSet, makes the copy throw.
		/// </summary>
		private void PreencheDataSet(DataSet util, DataSet ds)
		{
			DataRow row = null;
			

			foreach(DataRow dr in util.Tables[0].Rows) 
			{
				row = ds.Tables[0].NewRow();
		
				row["Associado"] = dr["Associado"];
				row["Fundo"] = dr["Fundo"];
				row["Emprestimo"] = dr["Emprestimo"];
				row["DataConcessao"] = dr["DataConcessao"];
				row["ValorConcedido"] = dr["ValorConcedido"];
				row["Status"] = dr["Status"];
				row["Amortizacao"] = dr["Amortizacao"];
				row["Amotizacao"] = dr["Amortizacao"];
				row["Taxas"] = dr["Taxas"];
				row["NumParcelas"] = dr["NumParcelas"];
				row["QtdParcelas"] = dr["QtdParcelas"];
				row["ValorParcela"] = dr["ValorParcela"];
				row["Valor"] = dr["Valor"];

				ds.Tables[0].Rows.Add(row);
			}
		}

		protected void voltar_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Principal.aspx");	
		}
	}
}
