/*
 * Per-session holder that DemonstrativoIR stores in Session; its Contexto supplies the report
 * paths and image loading.
 */
using System.Data;
using Telos.Server.Context;

namespace PortalBelrevex
{
    internal class InfoSessao
    {
        internal TelosThreadContext Contexto = null;
        internal DataTable CodigosConsulta = null;
        internal string ImprimirGuia = "";
        internal string arquivoProducao = "";
        internal string arquivoComunicado = "";
        internal short OpcaoHabilitada = -1;

        public InfoSessao()
        {
        }
    }
}
