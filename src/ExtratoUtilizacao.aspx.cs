/*
 * Builds and sends back, as a PDF, the "Extrato de Utilização" report for the logged-in member and
 * a month they enter. Page_Load runs first on every request: it checks that a member is in
 * session, switches the menu links on or off from session flags, stores a fresh InfoSessao and
 * resolves the report folders. botao_Click checks the input, gets rows from
 * Transacoes.ExtratoUtilizacao, copies them into the typed table built by CriaDataSet, and calls
 * GenerateReport. GenerateReport loads a Crystal Reports template, binds the data, the header
 * subreport and the parameters, and exports the file to disk. The click handler then streams that
 * file and deletes it. The fields below hold state shared by these steps, so Page_Load must run
 * before the report methods.
 */
using System;
using System.Data;
using System.Collections;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Entidades;

namespace PortalBelrevex
{
	public class ExtratoUtilizacao : System.Web.UI.Page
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
		protected System.Web.UI.WebControls.TextBox txtCompetencia;
		protected System.Web.UI.WebControls.Label lblMensagem;
		protected System.Web.UI.WebControls.Button botao;

		/// <summary>
		/// Set in Page_Load and read by DataSetHeader to load the logo; it stays null until
		/// Page_Load has run.
		/// </summary>
		private InfoSessao infoSessao = null;

		/// <summary>
		/// These start as bare folder names; Page_Load replaces them with absolute paths that end
		/// in a backslash, and file names are appended to them directly.
		/// </summary>
		private string CAMINHO_RPT = "Rpt";
		private string CAMINHO_REPORT = "Report";
		private string CAMINHO_LOGO = "Imagens";

        /// <summary>
        /// A new page instance is made for each request, so the file name starts empty;
        /// MountFileInfo and SaveReportDocument append to it, and GenerateReport returns the
        /// result.
        /// </summary>
        private CrystalDecisions.CrystalReports.Engine.ReportDocument telosCrtDoc = null;
        private string telosDocumentId = "";
        private string telosFilePath = "";
        private string telosFileName = "";
        private Telos.Collections.TelosHashTable documentPars = null;
        private Telos.Collections.TelosArrayList documentDefs = null;

		protected void Page_Load(object sender, EventArgs e)
		{
			try
			{
				// Response.Redirect(string) ends the response, so nothing below runs when no
				// member is in session.
				if (Session["Associado"] == null)
				{
					Response.Redirect("Default.aspx");
				}

				// Every gated link starts disabled and is enabled only by its flag;
				// Convert.ToBoolean returns false for a missing (null) session value.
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

				// The member's own SimularEmprestimo setting has the last word on simulacao and
				// overrides HabilitadoTethys either way.
				if (((Entidades.Associado)Session["Associado"]).SimularEmprestimo)
					simulacao.Enabled = true;
				else
					simulacao.Enabled = false;

				infoSessao = new InfoSessao();
				Functions funcoes = new Functions();
				infoSessao.Contexto = funcoes.ObtemContexto();
				Session["InfoSessao"] = infoSessao;

				// The click handler later reads the exported file through
				// Server.MapPath("Report/"), so FullAppPath + "Report\\" must be the same folder.
				CAMINHO_RPT = ((Telos.Context.TelosApplicationContext)infoSessao.Contexto.Session.Application).FullServerPath + "Rpt\\";
				CAMINHO_REPORT = ((Telos.Context.TelosApplicationContext)infoSessao.Contexto.Session.Application).FullAppPath + "Report\\";
				CAMINHO_LOGO = ((Telos.Context.TelosApplicationContext)infoSessao.Contexto.Session.Application).FullAppPath + "imgs\\";

				// The matrícula always comes from the session member and cannot be edited.
				txtMatricula.Text = ((Entidades.Associado)Session["Associado"]).Matricula;
				txtMatricula.Enabled = false;
			}
			catch (Exception)
			{
				throw;
			}
		}

		protected void botao_Click(object sender, EventArgs e)
		{
			Entidades.ExtratoUtilizacao extratoDto = new Entidades.ExtratoUtilizacao();
			System.Data.DataSet ds = null;

			try
			{
				lblMensagem.Text = "";
				lblMensagem.Visible = false;

				if(txtMatricula.Text.Trim().Length == 0)
					 throw new Exception("Matrícula deve ser informada.");
			
				if (txtCompetencia.Text.Trim().Length == 0)
					throw new Exception("Competência deve ser informada.");

				// The separators '.' and '/' are removed and exactly six characters must remain,
				// e.g. "03/2024" becomes "032024". The digits themselves are not checked.
				if (txtCompetencia.Text.Trim().Replace(".", "").Replace("/", "").Length != 6)
					throw new Exception("Competência deve ser informada no formato MM/AAAA.");

				extratoDto.Matricula = txtMatricula.Text.Trim().Length == 0 ? "0" : txtMatricula.Text.Trim();
				// Reorders MMYYYY into YYYYMM. For "032024", Substring(2,4) gives "2024" and
				// Substring(0,2) then adds "03", so the result is "202403".
				extratoDto.Competencia = txtCompetencia.Text.Trim().Replace(".", "").Replace("/", "").Substring(2, 4);
				extratoDto.Competencia += txtCompetencia.Text.Trim().Replace(".", "").Replace("/", "").Substring(0, 2);
			
				Transacoes.ExtratoUtilizacao txExtrato = new Transacoes.ExtratoUtilizacao();
				ds = CriaDataSet();
				String operadora = "";
				// GeraExtratoUtilizacao returns the source rows and sets operadora through the ref
				// argument, which chooses the template below.
				PreencheDataSet(txExtrato.GeraExtratoUtilizacao(extratoDto, ref operadora), ds);
				
				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				{
					documentDefs = new Telos.Collections.TelosArrayList(10);
					documentPars = new Telos.Collections.TelosHashTable();
					// SetParameters passes each entry by name, so the template must declare a
					// parameter with every key.
					documentPars["Versao"] = "Portal";
					documentPars["ComplNomeOperadora"] = "";
					documentPars["NomeOperadora"] = "Belrevex";
					documentPars["UltimaMatricula"] = "";

					String arquivo = "";
					// The key is the name of the subreport inside the main template, and the value
					// is the one-row DataSet it is bound to.
					Telos.Collections.TelosHashTable subReports = new Telos.Collections.TelosHashTable { { "RptSubHeader.rpt", DataSetHeader("Belrevex", "", "Extrato de Utilização") } };
					// All three recognised operators use the same template. Any other value skips
					// generation and leaves arquivo empty.
					switch (operadora)
					{
						case "CERES":
							arquivo = GenerateReport(ds, "RptUtilizacaoBeneficiario.rpt", subReports, documentPars);
							break;
						case "EMATER":
							arquivo = GenerateReport(ds, "RptUtilizacaoBeneficiario.rpt", subReports, documentPars);
							break;
						case "DEMAIS":
							arquivo = GenerateReport(ds, "RptUtilizacaoBeneficiario.rpt", subReports, documentPars);
							break;
					}

					// arquivo already includes the extension added by SaveReportDocument.
					String caminhoArquivo = Server.MapPath("Report/" + arquivo);

					try
					{
						// WebClient accepts a local file path here and reads the whole file into
						// memory.
						System.Net.WebClient telosWcFile = new System.Net.WebClient();
						byte[] telosPdfFile = telosWcFile.DownloadData(caminhoArquivo);

						if (telosPdfFile != null)
						{
							// Response.End stops the request, but the finally still runs, so the
							// exported file is deleted whether sending succeeds or fails.
							Response.ContentType = "application/pdf";
							Response.AddHeader("content-length", telosPdfFile.Length.ToString());
							Response.BinaryWrite(telosPdfFile);
							Response.Flush();
							Response.SuppressContent = true;
							Response.End();
						}
					}
					finally
					{
						System.IO.File.Delete(caminhoArquivo);
					}
				}
				else
				{
					lblMensagem.Text = "Nenhum arquivo gerado!";
					lblMensagem.Visible = true;
				}
			}
			catch(Exception ex)
				{
					// Validation messages and any failure from data access or report generation
					// are shown in the label instead of an error page.
					lblMensagem.Text = ex.Message;
					lblMensagem.Visible = true;
				}
			}

		protected void voltar_Click(object sender, EventArgs e)
		{
			Response.Redirect("Principal.aspx");
		}

		/// <summary>
		/// Runs load, naming and export in that order, with PDF as the format. It returns the
		/// exported file name relative to CAMINHO_REPORT. The finally disposes the document only if
		/// the export did not already dispose it and set it to null.
		/// </summary>
		public String GenerateReport(System.Data.DataSet objSet, String documentName, Telos.Collections.TelosHashTable subReports, Telos.Collections.TelosHashTable pars)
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

		private void LoadReportDocument(System.Data.DataSet objSet, String documentName, Telos.Collections.TelosHashTable subReports, Telos.Collections.TelosHashTable pars)
		{
			try
			{
				telosCrtDoc = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
				// OpenReportByTempCopy makes Crystal work on a temporary copy of the template in
				// CAMINHO_RPT.
				telosCrtDoc.Load(CAMINHO_RPT + documentName, CrystalDecisions.Shared.OpenReportMethod.OpenReportByTempCopy);
			}
			catch (Exception ex)
			{
				throw ex;
			}

			try
			{
				telosCrtDoc.SetDataSource(objSet);
				objSet = null;
			}
			catch (Exception ex)
			{
				throw ex;
			}

			// The cast expects each value to be a DataSet; any other value throws an
			// InvalidCastException.
			if (subReports != null && subReports.Count > 0)
			{
				String key = "";
				System.Data.DataSet subData = null;
				CrystalDecisions.CrystalReports.Engine.ReportDocument subDoc;

				foreach (System.Collections.DictionaryEntry item in subReports)
				{
					key = Convert.ToString(item.Key);
					subData = (System.Data.DataSet)item.Value;

					try
					{
						subDoc = telosCrtDoc.OpenSubreport(key);
					}
					catch (Exception ex)
					{
						throw ex;
					}

					try
					{
						subDoc.SetDataSource(subData);
					}
					catch (Exception ex)
					{
						throw ex;
					}

					subDoc = null;
					subData = null;
				}
			}
			// Parameters are set last, after the main report and subreport data sources are bound.
			SetParameters(pars, telosCrtDoc);
		}

		private void SetParameters(Telos.Collections.TelosHashTable pars, CrystalDecisions.CrystalReports.Engine.ReportDocument doc)
		{
			if (pars != null)
			{
				// The enumerator is advanced exactly Count times, and each key becomes a parameter
				// name with its value.
				System.Collections.IDictionaryEnumerator telosEnumParams = pars.GetEnumerator();
				telosEnumParams.Reset();

				for (int i = 0; i < pars.Count; i++)
				{
					telosEnumParams.MoveNext();
					doc.SetParameterValue(Convert.ToString(telosEnumParams.Key), telosEnumParams.Value);
				}

				telosEnumParams = null;
			}
		}

		private void MountFileInfo()
		{
			DateTime agora = DateTime.Now;
			// The suffix uses integer maths. At 14:25:37, (14+1)/3 = 5, then (5 + 25 + 37 + 1) *
			// 123 = 8364, which gives "_37_8364".
			String sufixo = "_" + Convert.ToString(agora.Second) + "_" + Convert.ToString(((agora.Hour + 1) / 3 + agora.Minute + agora.Second + 1) * 123);

			// With an empty starting name and document id this gives "portal_37_8364_" followed by
			// 32 hex digits; the Guid keeps concurrent exports apart.
			telosFileName = "portal" + telosFileName + telosDocumentId + sufixo + "_" + Guid.NewGuid().ToString("N");
			telosFilePath = CAMINHO_REPORT;
		}

		private void SaveReportDocument(int format)
		{
			CrystalDecisions.Shared.ExportFormatType telosExportType = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
			String telosExtension;

			// Maps a format code to an export type and extension; any code not listed falls back
			// to PDF. GenerateReport always passes 0.
			switch (format)
			{
				case 0:
					telosExportType = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
					telosExtension = "pdf";
					break;
				case 1:
					telosExportType = CrystalDecisions.Shared.ExportFormatType.HTML40;
					telosExtension = "html";
					break;
				case 2:
					telosExportType = CrystalDecisions.Shared.ExportFormatType.WordForWindows;
					telosExtension = "doc";
					break;
				case 3:
					telosExportType = CrystalDecisions.Shared.ExportFormatType.Excel;
					telosExtension = "xls";
					break;
				case 4:
					telosExportType = CrystalDecisions.Shared.ExportFormatType.RichText;
					telosExtension = "rtf";
					break;
				case 5:
					telosExportType = CrystalDecisions.Shared.ExportFormatType.CrystalReport;
					telosExtension = "rpt";
					break;
				case 9:
					telosExportType = CrystalDecisions.Shared.ExportFormatType.NoFormat;
					telosExtension = "txt";
					break;
				default:
					telosExportType = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
					telosExtension = "pdf";
					break;
			}


			try
			{
				telosFileName = telosFileName + "." + telosExtension;
				telosCrtDoc.ExportToDisk(telosExportType, CAMINHO_REPORT + telosFileName);

				// The document is disposed and set to null here so that GenerateReport's finally
				// does not dispose it again.
				telosCrtDoc.Dispose();
				telosCrtDoc = null;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private System.Data.DataSet CriaDataSet()
		{
			// The column names and types here must match the fields PreencheDataSet fills; a name
			// that is already present is skipped by the Contains check.
			Telos.Collections.TelosArrayList arrayColunas = new Telos.Collections.TelosArrayList(100);

			System.Data.DataSet ds = new System.Data.DataSet("Objects");
			System.Data.DataTable dt = new System.Data.DataTable("Result");

			arrayColunas.Clear();

			arrayColunas.Add("Evento");
			arrayColunas.Add("Realizacao");
			arrayColunas.Add("Executante");
			arrayColunas.Add("CodigoServico");
			arrayColunas.Add("DescricaoServico");
			arrayColunas.Add("ValorServicoTaxas");
			arrayColunas.Add("PercPart");
			arrayColunas.Add("ValorPagoAssociado");
			arrayColunas.Add("Regional");
			arrayColunas.Add("Matricula");
			arrayColunas.Add("CodigoCartao");
			arrayColunas.Add("Nome");
			arrayColunas.Add("Tipo");
			arrayColunas.Add("MesReferencia");
			arrayColunas.Add("NomeTitular");
			arrayColunas.Add("LogoMarcaOperadora");

			DataColumn dc;

			for (int i = 0; i < arrayColunas.Count; i++)
			{
				if (!dt.Columns.Contains(Convert.ToString(arrayColunas[i])))
				{
					dc = new DataColumn(Convert.ToString(arrayColunas[i]));

					switch (Convert.ToString(arrayColunas[i]))
					{
						// DataRow converts assigned values to these column types, so a source
						// value that cannot be converted throws when the row is filled.
						case "CodigoServico":
						case "Tipo":
							dc.DataType = Type.GetType("System.Int64");
							break;

						case "ValorServicoTaxas":
						case "PercPart":
						case "ValorPagoAssociado":
							dc.DataType = Type.GetType("System.Decimal");
							break;

						case "LogoMarcaOperadora":
							dc.DataType = typeof(byte[]);
							break;

						case "Realizacao":
							dc.DataType = typeof(DateTime);
							break;

						default:
							dc.DataType = Type.GetType("System.String");
							break;
					}

					dt.Columns.Add(dc);
				}
			}

			ds.Tables.Add(dt);

			return ds;
		}


		/// <summary>
		/// Copies every row of the first source table. Executante and Regional are optional and
		/// become "" when that column is absent; any other missing column throws.
		/// LogoMarcaOperadora is never set and stays DBNull.
		/// </summary>
		private void PreencheDataSet(DataSet util, DataSet ds)
		{
			DataRow dr = null;

			foreach (DataRow drUtil in util.Tables[0].Rows)
			{
				dr = ds.Tables[0].NewRow();
				
				dr["Evento"] = drUtil["Evento"];
				dr["Realizacao"] = drUtil["Realizacao"];
				if (util.Tables[0].Columns.Contains("Executante"))
					dr["Executante"] = drUtil["Executante"];
				else
					dr["Executante"] = "";

				dr["CodigoServico"] = drUtil["CodigoServico"];
				dr["DescricaoServico"] = drUtil["DescricaoServico"];
				// The point is replaced with a comma before Convert.ToDecimal parses with the
				// current culture, so "12.50" is read as 12.50 only where the comma is the decimal
				// separator.
				dr["ValorServicoTaxas"] = Convert.ToDecimal(drUtil["ValorServicoTaxas"].ToString().Replace('.', ','));
				dr["PercPart"] = Convert.ToDecimal(drUtil["PercPart"].ToString().Replace('.', ','));
				dr["ValorPagoAssociado"] = Convert.ToDecimal(drUtil["ValorPagoAssociado"].ToString().Replace('.', ','));
				if (util.Tables[0].Columns.Contains("Regional"))
					dr["Regional"] = drUtil["Regional"];
				else
					dr["Regional"] = "";
				dr["Matricula"] = drUtil["Matricula"];
				dr["CodigoCartao"] = drUtil["CodigoCartao"];
				dr["Nome"] = drUtil["Nome"];
				dr["Tipo"] = drUtil["Tipo"];
				dr["MesReferencia"] = drUtil["MesReferencia"];
				dr["NomeTitular"] = drUtil["NomeTitular"];
				ds.Tables[0].Rows.Add(dr);
			}
		}

		/// <summary>
		/// Builds the single-row header table that the main report's header subreport is bound to.
		/// </summary>
		private DataSet DataSetHeader(String nomeOperadora, String complNomeOperadora, String tituloRelatorio)
		{
			DataSet ds = new DataSet("Headers");
			DataTable dt = new DataTable("Header");

			System.Data.DataColumn dc = null;
			System.Data.DataRow dr = null;

			dc = new System.Data.DataColumn("NomeOperadora", typeof(String));
			dt.Columns.Add(dc);

			dc = new System.Data.DataColumn("ComplNomeOperadora", typeof(String));
			dt.Columns.Add(dc);

			dc = new System.Data.DataColumn("LogoMarcaOperadora", typeof(byte[]));
			dt.Columns.Add(dc);

			// The column type is taken from the argument's runtime type, which is String here; a
			// null title would throw.
			dc = new System.Data.DataColumn("TituloRelatorio", tituloRelatorio.GetType());
			dt.Columns.Add(dc);

			dr = dt.NewRow();

			dr["NomeOperadora"] = nomeOperadora;
			dr["ComplNomeOperadora"] = complNomeOperadora;

			// The logo bytes are added only when the image file exists; otherwise the field stays
			// DBNull.
			if (System.IO.File.Exists(CAMINHO_LOGO + "logo_operadora.jpg"))
			{
				dr["LogoMarcaOperadora"] =
					Telos.Server.IO.TelosImage.SerializeAsArray(CAMINHO_LOGO
					+ "logo_operadora.jpg", infoSessao.Contexto);
			}

			dr["TituloRelatorio"] = tituloRelatorio;

			dt.Rows.Add(dr);

			ds.Tables.Add(dt);

			return ds;
		}
	}
}
