/*
 * Runs a loan simulation for the signed-in member and returns the result to the browser as a PDF.
 * On every request, Page_Load sets the menu links and the Crystal Reports template, export and
 * logo folders. botao_Click depends on those folders because it runs later in the same request. It
 * validates the form, calls Transacoes.SimulacaoEmprestimo, copies the result into a main data set
 * and a subreport data set, and passes them with header and footer data sets to GenerateReport.
 * GenerateReport loads the .rpt template, binds data and parameters, exports a uniquely named PDF
 * and returns its name, which the click handler streams and then deletes.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Configuration;
using PortalBelrevex;

using Telos.Context;
using Telos.Persistence;
using Telos.Framework;
using Telos.Fault;
using Telos.Cache;
using Telos.Collections;
using Telos.Persistence.Message;
using Telos.Session;
using Telos.Server;
using Telos.Web.UI;
using Telos.Server.Compile;
using Telos.Server.IO;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using Logger=Telos.Persistence.Message.Logger;

namespace PortalBelrevex

{
	/// <summary>
	/// Summary description for SimulacaoEmprestimo.
	/// </summary>
	public class SimulacaoEmprestimo : System.Web.UI.Page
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
		protected System.Web.UI.WebControls.TextBox txtSalarioLiquido;
		protected System.Web.UI.WebControls.TextBox txtValorEmprestimo;
		protected System.Web.UI.WebControls.TextBox txtNumeroParcelas;
		protected System.Web.UI.WebControls.Label lblMensagem;

		protected System.Web.UI.WebControls.Button botao;

		#region "atributos telos"
		/// <summary>
		/// Built in Page_Load and read by DataSetHeader to load the logo image.
		/// </summary>
		private InfoSessao infoSessao                     = null;
		/// <summary>
		/// These start as bare folder names and are replaced in Page_Load with full paths ending in
		/// a backslash, so file names can be appended directly.
		/// </summary>
		private string CAMINHO_RPT                        = "Rpt";
		private string CAMINHO_REPORT                     = "Report";
		private string CAMINHO_LOGO                       = "Imagens";
		/// <summary>
		/// Holds the loaded report between LoadReportDocument and SaveReportDocument; it is set
		/// back to null after a successful export so GenerateReport does not dispose it twice.
		/// </summary>
		private ReportDocument telosCrtDoc                = null;
		private string telosDocumentId                    = "";
		private string telosFilePath					  = "";
		/// <summary>
		/// Empty for each new page instance; MountFileInfo builds the base name into it and
		/// SaveReportDocument appends the extension.
		/// </summary>
		private string telosFileName					  = "";
		private TelosHashTable documentPars               = null;
		private TelosArrayList documentDefs               = null;

		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Verifica se o sessao está ativa (se possui um associado na sessao)
				if(Session["Associado"] == null)
				{
					// Redirect ends the request by throwing, so the casts below never see a null
					// member.
					Response.Redirect("Default.aspx");
				}
				extrato.Enabled = false;
				segundaVia.Enabled = false;
				extEmp.Enabled = false;
				demonstrativo.Enabled = false;
				simulacao.Enabled = false;
				
				if (System.Convert.ToBoolean(Session["HabilitadoSaturno"]))
				{
					extrato.Enabled = true;
					segundaVia.Enabled = true;
					demonstrativo.Enabled = true;
				}

				if (System.Convert.ToBoolean(Session["HabilitadoTethys"]))
				{
					extEmp.Enabled = true;
					simulacao.Enabled = true;
				}

				// Evaluated last, so SimularEmprestimo alone decides simulacao.
				if (((Entidades.Associado) Session["Associado"]).SimularEmprestimo)
					simulacao.Enabled = true;
				else
					simulacao.Enabled = false;

				// Page_Load has no IsPostBack check, so this runs on the postback too, before
				// botao_Click, and fills the context and paths the report code uses.
				infoSessao = new InfoSessao();
				Functions functions  = new Functions();
				infoSessao.Contexto  = functions.ObtemContexto();

				Session["InfoSessao"] = infoSessao;
				// Templates are read under FullServerPath, while exports and the logo sit under
				// FullAppPath; SaveReportDocument writes into the CAMINHO_REPORT folder.
				this.CAMINHO_RPT =  ((TelosApplicationContext) infoSessao.Contexto.Session.Application).FullServerPath + @"Rpt\";
				this.CAMINHO_REPORT = ((TelosApplicationContext)infoSessao.Contexto.Session.Application).FullAppPath + @"Report\";
				this.CAMINHO_LOGO   = ((TelosApplicationContext) infoSessao.Contexto.Session.Application).FullAppPath + @"Imagens\";

				txtMatricula.Text = ((Entidades.Associado) Session["Associado"]).Matricula;
				txtMatricula.Enabled = false;
			}
			catch(Exception)
			{
				throw;
			}
		}

		protected void botao_Click(object sender, System.EventArgs e)
		{
			Entidades.SimulacaoEmprestimo entSimulacao = new Entidades.SimulacaoEmprestimo();
			DataSet dsResult = null;
			DataSet dsSub = null;
			try 
			{
				// Limpa mensagens atuais
				lblMensagem.Text = "";
				lblMensagem.Visible = false;

				// Valida campos 
				if(this.txtMatricula.Text.Trim().Length == 0)
					throw new Exception("Matrícula deve ser informada.");

				// Only "1" and "2" are accepted, and the member must also have the chosen value in
				// Fundos.
				if(this.DropDownList1.SelectedValue != "1" && this.DropDownList1.SelectedValue != "2")
					throw new Exception("Fundo deve ser informado.");
				else if( ((Entidades.Associado) Session["Associado"]).Fundos.IndexOf(this.DropDownList1.SelectedValue) == -1)
					throw new Exception("Você não participa deste fundo, favor entrar em contato com a BELREVEX.");
				
				if(this.txtSalarioLiquido.Text.Trim().Length == 0)
					throw new Exception("Salário Líquido deve ser informado.");

				if(this.txtValorEmprestimo.Text.Trim().Length == 0)
					throw new Exception("Valor do Empréstimo deve ser informado.");

				if(this.txtNumeroParcelas.Text.Trim().Length == 0)
					throw new Exception("Número de Parcelas deve ser informado.");

				// Non-numeric text makes the Convert calls throw, and the catch shows that
				// exception's message; only the upper limit of 24 instalments is checked here.
				if(System.Convert.ToInt32(this.txtNumeroParcelas.Text) > 24)
					throw new Exception("Número de Parcelas não pode ser superior a 24.");

				// Both limits use the gross Salario of the member in session: the net figure may
				// not exceed it, and the loan may not exceed three times it, e.g. Salario 2500
				// allows at most 7500, so 7500.01 is refused.
				if( System.Convert.ToDecimal(this.txtSalarioLiquido.Text) >  ((Entidades.Associado) Session["Associado"]).Salario)
					throw new Exception("Salário Líquido informado não pode ser maior que o Salário Bruto: R$" + Math.Round( ((Entidades.Associado) Session["Associado"]).Salario,2));

				if( System.Convert.ToDecimal(this.txtValorEmprestimo.Text) >  (((Entidades.Associado) Session["Associado"]).Salario * 3))
					throw new Exception("Valor de empréstimo não poderá ultrapassar a soma de 3 Salários Bruto, máximo autorizado: <strong>R$ " + Math.Round((((Entidades.Associado) Session["Associado"]).Salario * 3),2) + "</strong>"  );
					
				entSimulacao.Matricula = this.txtMatricula.Text.Trim().Length == 0 ?  "0" : this.txtMatricula.Text.Trim();
				// The fund is already validated to be "1" or "2", so one of these branches always
				// sets it.
				if (this.DropDownList1.SelectedValue == "1")
					entSimulacao.Fundo = "1";
				else if (this.DropDownList1.SelectedValue == "2")
					entSimulacao.Fundo = "2";
				entSimulacao.SalarioLiquido = System.Convert.ToDecimal(this.txtSalarioLiquido.Text.Trim());
				entSimulacao.ValorEmprestimo = System.Convert.ToDecimal(this.txtValorEmprestimo.Text.Trim());
				entSimulacao.NumeroParcelas = System.Convert.ToInt32(this.txtNumeroParcelas.Text.Trim());

				

				Transacoes.SimulacaoEmprestimo transaction = new Transacoes.SimulacaoEmprestimo();
				dsResult = CriaDataSet();
				dsSub = CriaDataSetSubRel();
				// The first table of the transaction's result feeds the main report, and its
				// SimulacaoValorSolicitado table, when present, feeds the subreport.
				PreencheDataSet(transaction.GeraSimulacaoEmprestimo(entSimulacao), dsResult, dsSub);
				// Each key must name a subreport inside RptSimulacaoEmprestimo.rpt, since
				// LoadReportDocument opens subreports by these names; the header and footer get
				// one-row data sets.
				TelosHashTable subReports = new TelosHashTable(3);
				subReports.Add("RptSubRelSimulacaoEmprestimo.rpt",dsSub);
				subReports.Add("RptSubHeader.rpt", DataSetHeader("Belrevex", "", "Simulação de Empréstimo"));
				subReports.Add("RptSubHeaderRodape.rpt", DataSetFooter("Rótulo Rodapé", "Versão", "Simulação de Empréstimo"));
				
				

				// A report is produced only when the transaction returned at least one row for the
				// main table; otherwise the user sees that no file was generated.
				if (dsResult != null && dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count > 0)
				{

					this.documentDefs           = new TelosArrayList(10);
					this.documentPars           = new TelosHashTable();

					// These are passed to the report as parameter values named by their keys.
					this.documentPars["NomeOperadora"]      = "Belrevex";
					this.documentPars["ComplNomeOperadora"] = "";

					// The returned name already carries the .pdf extension added by
					// SaveReportDocument.
					string nomeArquivo = GenerateReport(dsResult, "RptSimulacaoEmprestimo.rpt", subReports, documentPars);

                    // Server.MapPath must resolve to the same folder that SaveReportDocument wrote
                    // under CAMINHO_REPORT, or the file is not found.
                    string PathArquivo = Server.MapPath("Report/" + nomeArquivo);
					
                    // WebClient reads the local path as a file, and the finally deletes the export
                    // whether sending succeeds or fails.
                    try
                    {
                        // Cria o objeto webclient.
                        System.Net.WebClient wClient = new System.Net.WebClient();

                        // Busca os bytes que define o arquivo.
                        byte[] arbytBuffer = wClient.DownloadData(PathArquivo);

                        // se os bytes foram obtidos então o arquivo existe.
                        if (arbytBuffer != null)
                        {
                            // Informa para o browser que é do tipo PDF.
                            Response.ContentType = "application/pdf";

                            // Coloca o tamanho do arquivo pdf no header
                            Response.AddHeader("content-length", arbytBuffer.Length.ToString());

                            // Escreve no arquivo o que está no array de bytes.
                            Response.BinaryWrite(arbytBuffer);

                            // Força que todo o conteúdo do response seja escrito no arquivo.
                            Response.Flush();

                            // Encerra a resposta, para que a página não seja escrita depois do PDF.
                            Response.SuppressContent = true;
                            // Response.End aborts the request by throwing, which still runs the
                            // finally below, so the PDF is deleted after it has been sent.
                            Response.End();
                        }
                    }
                    finally
                    {
                        // Deleta o arquivo temporario.
                        System.IO.File.Delete(PathArquivo);
                    }
				}
				else
				{
					this.lblMensagem.Text = "Nenhum arquivo gerado!";
					this.lblMensagem.Visible = true;
				}			
			} 
			catch (Exception ex) 
			{
				// Validation messages, conversion errors and report failures all end here and are
				// shown in the label.
				this.lblMensagem.Text = ex.Message;
				this.lblMensagem.Visible = true;
			}
		}

		/// <summary>
		/// Must be called after Page_Load has set CAMINHO_RPT and CAMINHO_REPORT. The finally
		/// disposes the report only if SaveReportDocument did not get to dispose and null it, that
		/// is when loading, binding or exporting failed.
		/// </summary>
		public string GenerateReport(DataSet objSet, string documentName, TelosHashTable subReports, TelosHashTable pars)
		{
			try
			{
				LoadReportDocument(objSet, documentName, subReports, pars);
				MountFileInfo();
				SaveReportDocument(0);
			}
			finally
			{
				if (telosCrtDoc != null) telosCrtDoc.Dispose();
			}

			return telosFileName;
		}
	
		/// <summary>
		/// Binds the main data set first, then each subreport and the parameters, and any failure is
		/// rethrown so no file is exported.
		/// </summary>
		private void LoadReportDocument(DataSet objSet, string documentName, 
			TelosHashTable subReports, TelosHashTable pars
			)
		{
			try
			{
				telosCrtDoc = new ReportDocument();
				// OpenReportByTempCopy makes Crystal Reports work on a temporary copy of the
				// template rather than the .rpt file itself.
				telosCrtDoc.Load(CAMINHO_RPT + documentName,OpenReportMethod.OpenReportByTempCopy);
			}
			catch(Exception ex1)
			{
				throw ex1;
			}

			try
			{
				telosCrtDoc.SetDataSource(objSet);
				objSet = null;
			}
			catch (Exception ex2)
			{
				throw ex2;
			}

			if(subReports != null && subReports.Count > 0)
			{
				String subDocumentName  = "";
				DataSet subSet          = null;
				ReportDocument subRelatorio;
				// Each entry is bound by subreport name, so the hashtable's enumeration order does
				// not matter.
				foreach(DictionaryEntry objEntry in subReports)
				{
					subDocumentName = Convert.ToString(objEntry.Key);
					subSet          = (DataSet) objEntry.Value;

					try
					{
						subRelatorio = telosCrtDoc.OpenSubreport(subDocumentName);
					}
					catch(Exception ex1)
					{
						throw ex1;
					}
				
					try
					{
						subRelatorio.SetDataSource(subSet);
					}
					catch (Exception ex2)
					{
						throw ex2;
					}

					subRelatorio = null;
					subSet       = null;
				}
			}
			// Parameters are set only after the main and subreport data sources are bound.
			SetParameters(pars, telosCrtDoc);
		}

		private void SetParameters(TelosHashTable pars, ReportDocument doc)
		{
			if(pars != null)
			{
				// Reset followed by exactly Count MoveNext calls visits each entry once; a null
				// table sets nothing.
				IDictionaryEnumerator par = pars.GetEnumerator();
				par.Reset();

				for(int i=0;i<pars.Count;i++)
				{
					par.MoveNext();
					doc.SetParameterValue(Convert.ToString(par.Key),par.Value);
				}

				par = null;
			}
		}
	
		/// <summary>
		/// Builds the export name from the clock, for example 14:25:30 gives (15/3 + 25 + 30 + 1) *
		/// 123 = 7503, so the suffix is "_30_7503", followed by a new Guid so that requests in the
		/// same second get files of their own.
		/// </summary>
		private void MountFileInfo()
		{
			DateTime horaNow = DateTime.Now;

			string numLocal =  "_" + Convert.ToString(horaNow.Second) + "_" + Convert.ToString(((horaNow.Hour + 1) / 3 + horaNow.Minute + horaNow.Second + 1) * 123);
			// With telosFileName and telosDocumentId both empty on a new page, this gives e.g.
			// "portal_30_7503_" followed by 32 hex digits, since the "N" Guid format has no
			// hyphens.
			telosFileName = "portal" + telosFileName + telosDocumentId + numLocal + "_" + Guid.NewGuid().ToString("N");
			telosFilePath = CAMINHO_REPORT;
		}

		private void SaveReportDocument(int format)
		{
			ExportFormatType exportFormat;
			string ext;

			// Only format 0 is requested here; unlisted codes such as 6, 7, 8 or negatives fall
			// back to PDF through goto case 0.
			switch(format)
			{
				case 0: //.PDF
					exportFormat = ExportFormatType.PortableDocFormat;
					ext  = "pdf";
					break;
				case 1: //.HTML
					exportFormat = ExportFormatType.HTML40;
					ext  = "html";
					break;
				case 2: //.DOC
					exportFormat = ExportFormatType.WordForWindows;
					ext  = "doc";
					break;
				case 3: //.XLS
					exportFormat = ExportFormatType.Excel;
					ext  = "xls";
					break;
				case 4: //.RTF
					exportFormat = ExportFormatType.RichText;
					ext  = "rtf";
					break;
				case 5: //.RPT
					exportFormat = ExportFormatType.CrystalReport;
					ext  = "rpt";
					break;
				case 9: //.TXT
					exportFormat = ExportFormatType.NoFormat;
					ext  = "txt";
					break;
				default:
					goto case 0;
			}

			try
			{
				// The extension is appended to the field, so GenerateReport returns the full file
				// name, e.g. "portal_30_7503_<guid>.pdf".
				telosFileName  += ("." + ext);
				telosCrtDoc.ExportToDisk(exportFormat,CAMINHO_REPORT + telosFileName);
				// Disposing and nulling here tells GenerateReport's finally there is nothing left
				// to release.
				telosCrtDoc.Dispose();
				telosCrtDoc = null;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		//Standard dataSets
		private DataSet DataSetHeader(string nomeOperadora, string complNomeOperadora, string tituloRelatorio)
		{
			// Builds a one-row Header table for the header subreport; the logo column stays DBNull
			// unless logoeds.jpg exists in CAMINHO_LOGO and Page_Load has set infoSessao.
			DataSet dsHeader   = new DataSet("Headers");
			DataTable dtHeader = new DataTable("Header");
			DataColumn dtCol   = null;
			DataRow dtRow      = null;

			dtCol = new DataColumn("NomeAplic", typeof(string));
			dtHeader.Columns.Add(dtCol);

			dtCol = new DataColumn("LogoMarca", typeof(byte[]));
			dtHeader.Columns.Add(dtCol);

			// The column type is taken from the title's runtime type, so a null title throws
			// NullReferenceException here.
			dtCol = new DataColumn("TituloRelatorio", tituloRelatorio.GetType());
			dtHeader.Columns.Add(dtCol);

			dtRow = dtHeader.NewRow();

			dtRow["NomeAplic"]  	    = nomeOperadora;

			if (System.IO.File.Exists(CAMINHO_LOGO + "logoeds.jpg") && (this.infoSessao != null))
			{
				dtRow["LogoMarca"]    = TelosImage.SerializeAsArray(CAMINHO_LOGO + "logoeds.jpg",this.infoSessao.Contexto);
			}

			dtRow["TituloRelatorio"]    = tituloRelatorio;
					
			dtHeader.Rows.Add(dtRow);
			dsHeader.Tables.Add(dtHeader);

			return dsHeader;
		}

		private DataSet DataSetFooter(string rotuloRodape, string versao, string nomeRpt)
		{
			// One-row Footer table with three string columns, filled straight from the arguments.
			DataSet dsFooter   = new DataSet("Footers");
			DataTable dtFooter = new DataTable("Footer");
			DataColumn dtCol   = null;
			DataRow dtRow      = null;

			dtCol     = new DataColumn("RotuloRodape", typeof(string));
			dtFooter.Columns.Add(dtCol);

			dtCol     = new DataColumn("Versao", typeof(string));
			dtFooter.Columns.Add(dtCol);
                 
			dtCol     = new DataColumn("NomeRpt", typeof(string));
			dtFooter.Columns.Add(dtCol);

			dtRow = dtFooter.NewRow();
			dtRow["RotuloRodape"]    = rotuloRodape;
			dtRow["Versao"]          = versao;
			dtRow["NomeRpt"]         = nomeRpt;
					
			dtFooter.Rows.Add(dtRow);
			dsFooter.Tables.Add(dtFooter);

			return dsFooter;
		}

		private DataSet CriaDataSet()
		{
			// Defines the 17 typed columns of the main report's Result table in DataSet Objects;
			// the Contains check skips a repeated name, and a name without a case in the switch
			// would keep the DataColumn default type, string.
			TelosArrayList objColunas = new TelosArrayList(100);
			DataSet dsRetorno                = new DataSet("Objects");
			DataTable dtResult                = new DataTable("Result");
			objColunas.Clear();
			objColunas.Add("NomeAssociado");
			objColunas.Add("NomeFundo");
			objColunas.Add("DataSimulacao");
			objColunas.Add("SalarioBruto");
			objColunas.Add("SalarioLiquido");
			objColunas.Add("ValorMaximoPermitido");
			objColunas.Add("ValorSolicitado");
			objColunas.Add("NumeroParcelas");
			objColunas.Add("FQMSobreMaximo");
			objColunas.Add("FQMSobreSolicitado");
			objColunas.Add("SaldoDevedor");
			objColunas.Add("SaldoLiqEmprestimo");
			objColunas.Add("UltimaTR");
			objColunas.Add("QtdParcelas");
			objColunas.Add("ValorPrimParcela");
			objColunas.Add("MargemConsignada");
			objColunas.Add("Competencia");
						
			for(int i = 0; i < objColunas.Count; i++)
			{
				if (!dtResult.Columns.Contains( Convert.ToString(objColunas[i])))
				{

					DataColumn dc = new DataColumn(Convert.ToString(objColunas[i]));
					switch (Convert.ToString(objColunas[i]))
					{
						case "NomeAssociado":
							dc.DataType = Type.GetType("System.String");
							break;
						case "NomeFundo":
							dc.DataType = Type.GetType("System.String");
							break;
						case "Competencia":
							dc.DataType = Type.GetType("System.String");
							break;
						case "NumeroParcelas":
							dc.DataType = Type.GetType("System.Int32");
							break;
						case "QtdParcelas":
							dc.DataType = Type.GetType("System.Int32");
							break;
						case "DataSimulacao":
							// DataSimulacao is the only date column; UltimaTR, MargemConsignada
							// and Competencia are strings, the counts Int32 and the money values
							// Decimal.
							dc.DataType = typeof(DateTime);
							break;
						case "SalarioBruto":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "SalarioLiquido":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "ValorMaximoPermitido":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "ValorSolicitado":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "FQMSobreMaximo":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "FQMSobreSolicitado":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "SaldoDevedor":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "SaldoLiqEmprestimo":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "UltimaTR":
							dc.DataType = Type.GetType("System.String");
							break;
						case "ValorPrimParcela":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "MargemConsignada":
							dc.DataType = Type.GetType("System.String");
							break;

					}
					dtResult.Columns.Add(dc);
					
				}	

			}
			
			dsRetorno.Tables.Add(dtResult);
			return dsRetorno;
		}
		private DataSet CriaDataSetSubRel()
		{
			// Same construction for the subreport, limited to its three columns with the same
			// types as in CriaDataSet.
			TelosArrayList objColunas = new TelosArrayList(100);
			DataSet dsRetorno                = new DataSet("Objects");
			DataTable dtResult                = new DataTable("Result");
			objColunas.Clear();
			objColunas.Add("QtdParcelas");
			objColunas.Add("ValorPrimParcela");
			objColunas.Add("MargemConsignada");
						
			for(int i = 0; i < objColunas.Count; i++)
			{
				if (!dtResult.Columns.Contains( Convert.ToString(objColunas[i])))
				{

					DataColumn dc = new DataColumn(Convert.ToString(objColunas[i]));
					switch (Convert.ToString(objColunas[i]))
					{						
								
						case "QtdParcelas":
							dc.DataType = Type.GetType("System.Int32");
							break;
						case "ValorPrimParcela":
							dc.DataType = Type.GetType("System.Decimal");
							break;
						case "MargemConsignada":
							dc.DataType = Type.GetType("System.String");
							break;

					}
					dtResult.Columns.Add(dc);
					
				}	

			}
			
			dsRetorno.Tables.Add(dtResult);
			return dsRetorno;
		}

		private void PreencheDataSet(DataSet simula, DataSet ds, DataSet dsSub)
		{
			DataRow objRow = null;
			// Copies each row of the transaction's first table; the unconditional columns must
			// exist there or the read throws, while QtdParcelas, ValorPrimParcela and
			// MargemConsignada are copied only when present and otherwise stay DBNull.
			foreach(DataRow row in simula.Tables[0].Rows)
			{
				objRow = ds.Tables[0].NewRow();
				objRow["NomeAssociado"] = row["NomeAssociado"];
				objRow["NomeFundo"] = row["NomeFundo"];
				objRow["DataSimulacao"] = row["DataSimulacao"];
				objRow["SalarioBruto"] = row["SalarioBruto"];
				objRow["SalarioLiquido"] = row["SalarioLiquido"];
				objRow["ValorMaximoPermitido"] = row["ValorMaximoPermitido"];
				objRow["ValorSolicitado"] = row["ValorSolicitado"];
				objRow["NumeroParcelas"] = row["NumeroParcelas"];
				objRow["FQMSobreMaximo"] = row["FQMSobreMaximo"];
				objRow["FQMSobreSolicitado"] = row["FQMSobreSolicitado"];
				objRow["SaldoDevedor"] = row["SaldoDevedor"];
				objRow["SaldoLiqEmprestimo"] = row["SaldoLiqEmprestimo"];
				objRow["UltimaTR"] = row["UltimaTR"];
				if(row.Table.Columns.Contains("QtdParcelas")) objRow["QtdParcelas"] = row["QtdParcelas"];
				if(row.Table.Columns.Contains("ValorPrimParcela")) objRow["ValorPrimParcela"] = row["ValorPrimParcela"];
				if(row.Table.Columns.Contains("MargemConsignada")) objRow["MargemConsignada"] = row["MargemConsignada"];
				objRow["Competencia"] = row["Competencia"];
				ds.Tables[0].Rows.Add(objRow);

			}

			// Without a SimulacaoValorSolicitado table the subreport data set stays empty but is
			// still bound.
			if(simula.Tables.Contains("SimulacaoValorSolicitado"))
			{
				foreach(DataRow row in simula.Tables["SimulacaoValorSolicitado"].Rows)
				{
					objRow = dsSub.Tables[0].NewRow();
					objRow["QtdParcelas"] = row["QtdParcelas"];
					objRow["ValorPrimParcela"] = row["ValorPrimParcela"];
					objRow["MargemConsignada"] = row["MargemConsignada"];
					dsSub.Tables[0].Rows.Add(objRow);
				}

			}
		}

		protected void voltar_Click(object sender, System.EventArgs e)
		{
			// Returns to the main menu and leaves the session as it is.
			Response.Redirect("Principal.aspx");
		}
	}
}
