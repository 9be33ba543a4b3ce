/*
 * Builds Telos thread contexts for the portal and formats CNP and CEP values through the Telos
 * library. ObtemContexto and both formatters go through GetThread, which wraps a session built by
 * GetSession, so every call gets a new context and nothing is shared between calls.
 */
using Telos.Server.Context;
using System.Configuration;
using Telos.Server.Security;
using Telos.Br;
using System.Web.UI.WebControls;
using System.Globalization;

namespace PortalBelrevex{
    public class Functions{

        /// <summary>
        /// The operator name and CNP are read from appSettings on each call and put into
        /// CustomValue; a missing key puts null there.
        /// </summary>
        public TelosThreadContext ObtemContexto(){
            TelosThreadContext contexto = this.GetThread();
            contexto.CustomValue["NomeOperadora"] = ConfigurationManager.AppSettings["Operadora.Pessoa.Nome"];
            contexto.CustomValue["CNPOperadora"] = ConfigurationManager.AppSettings["Operadora.Pessoa.CNP"];

            return contexto;
        }


		private TelosSessionContext GetSession()
		{
			Telos.Context.TelosApplicationContext objAppContext = new Telos.Context.TelosApplicationContext();
			TelosSessionContext objSessContext = new TelosSessionContext(objAppContext);
			objSessContext.UserId = "portal";
			objSessContext.UserPassword = "";
			// The session culture follows the culture of the current thread, for example "pt-BR".
			objSessContext.UserCulture = CultureInfo.CurrentCulture.ToString();
			return objSessContext;
		}

		public TelosThreadContext GetThread()
		{
			return new TelosThreadContext(this.GetSession());
		}


        internal static void DisableOnClick(ImageButton btn){
            // A disabled button does not post itself, so the postback script is appended after
            // disabling it to keep the click submitting the form once.
            btn.Attributes.Add("onclick", ("this.disabled=true;"+btn.Page.ClientScript.GetPostBackEventReference(btn, "")));
        }


        /// <summary>
        /// Exists loads the value into objCnp, and PsFormat formats what was loaded; an
        /// unrecognised value comes back unchanged.
        /// </summary>
        public string FormataCNP(string cnpStr)
        {
            Cnp objCnp = new Cnp(GetThread());
            if (objCnp.Exists(cnpStr))
            {
                return objCnp.PsFormat();
            }
            else
                return cnpStr;
        }

        public string FormataCEP(string cepStr){
            CEP objCEP = new CEP(GetThread());
            if (objCEP.Exists(cepStr))
                return objCEP.PsFormat();
            else
                return cepStr;
        }

    }
}
