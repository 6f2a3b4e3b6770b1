/*
 * Exposes a WCF service to COM callers. Each public method turns COM-style arguments (DBNull,
 * boxed arrays) into the object[] shapes the service contract expects and forwards the call
 * through the channel held in com. It then turns failures into COMException. Set_Appserver must
 * run first, since every call uses com. ProgramLogin keeps its input, so when some methods meet a
 * lost connection or timeout, InicializaServer can rebuild the channel, log in again and let the
 * method retry once; other methods report the stored inactivity text instead. Dispose ends the
 * current channel.
 */
using System;
using System.Runtime.InteropServices;


namespace AccountsPayable
{
    /// <summary>
    /// AutoDual makes COM generate a dual class interface from the public members, so both
    /// late-bound and early-bound COM clients can call them; the Guid and ProgId fix how the class
    /// is registered and created.
    /// </summary>
    [ComVisible(true)]
    [Guid("55FE4A25-63F9-474A-A612-90CD654E8E15")]
    [ProgId("KNmCxpagBD.KNmCxpag")]
    [ClassInterface(ClassInterfaceType.AutoDual)]

    public class AccountsPayableClient : IAccountsPayableClient, Midas.IAppServer, IDisposable
    {
        #region "Variables Globales"
        /// <summary>
        /// Replaced on every Set_Appserver call, so a reconnect swaps the channel in place. The
        /// previous channel is aborted once the new one is built.
        /// </summary>
        private ServiceReference.IAccountsPayableService com;
        /// <summary>
        /// Login input saved by ProgramLogin and replayed unchanged by InicializaServer after a
        /// reconnect.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Output of the replayed login; a boxed Int32 here is stored by ProgramLogin only when its
        /// call lost the connection or timed out, since a normal call stores the service's array.
        /// </summary>
        private Object g_data_out;
        /// <summary>
        /// Error text of the replayed login, used as the COMException message when the reconnect
        /// fails.
        /// </summary>
        private String g_Txterror;
        /// <summary>
        /// Endpoint arguments from the last Set_Appserver call, kept with g_valueB so
        /// InicializaServer can build a channel from the same values.
        /// </summary>
        private String g_valueA;
        private String g_valueB;
        /// <summary>
        /// Spanish user-facing text saying the inactivity time was exceeded and asking for a new
        /// login; several methods report it after the exception type name, in place of the
        /// exception's own message, on timeouts or lost connections.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        #endregion

        #region "Métodos Generales Para Clases KN"
        /// <summary>
        /// Rebuilds the channel from the stored endpoint values and logs in again with the stored
        /// input. It only works after one successful Set_Appserver and ProgramLogin. A return of 1
        /// from the login, or a login that cannot reach the server (data out 0), is treated as
        /// failure and raised with the error text.
        /// </summary>
        private void InicializaServer()
        {
            // The channel is rebuilt first so that the replayed login below runs over the new
            // channel, whose session is separate from the aborted one.
            Set_Appserver(g_valueA, g_valueB);
            // ProgramLogin raises COMException itself for service faults and other errors, and
            // those leave this method unchanged; only the two failures it reports through its
            // return path are raised here, with g_Txterror as the message.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || g_data_out is Int32)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        /// <summary>
        /// Metodo para realizar la conexion con el gestor de aplicaciones WCF DOTNET (IIS)
        /// </summary>
        /// <param name="valueA">Puede ser el nombre del server si se maneja puerto estatico o el codigo del servicio a consultar en el SI_ZOOK, Utilizar el valor A solo si el campo Constante del SI_ZOOK esta vacio</param>
        /// <param name="valueB">Utilizar B solo si el campo de constante del SI_ZOOK no esta vacio, caso contrario mandar en blanco en este parametro</param>
        public void Set_Appserver(String valueA, String valueB)
        {
            // The values are stored before the channel is built, so a later reconnect uses them
            // even if this construction throws.
            g_valueA = valueA;
            g_valueB = valueB;
            KactusDiscovery.ServiceWrapper<ServiceReference.IAccountsPayableService> com_provider;
            // Only the wrapper's Channel is kept; every other member casts that channel to
            // IClientChannel, so it must implement that interface or those casts throw
            // InvalidCastException.
            com_provider = new KactusDiscovery.ServiceWrapper<ServiceReference.IAccountsPayableService>(valueA, valueB);
            // There is nothing to release on the first call; later calls abort the old channel
            // rather than close it, because Close throws on a faulted channel while Abort ends a
            // channel in any state.
            if (this.com != null)
                ((System.ServiceModel.IClientChannel)this.com).Abort();
            this.com = com_provider.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        #region "Implementación de Metodos de la clase IAccountsPayableClient, para uso externo"

        /// <summary>
        /// Retries once after a reconnect for both lost connections and timeouts. A null result is
        /// returned as DBNull.Value, so the COM caller gets a Null variant rather than an empty
        /// one.
        /// </summary>
        public object AS_ApplyUpdates(String ProviderName, object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref object OwnerData)
        {
            object ApplyUpdates, ApplyUpdates2, ApplyUpdates3;
            try
            {

                // ErrorCount and OwnerData reach the caller from whichever attempt returns.
                ApplyUpdates = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (ApplyUpdates == null) { return DBNull.Value; } else { return ApplyUpdates; }
            }
            catch (System.ServiceModel.FaultException exc)
            {
                // FaultException derives from CommunicationException, so it has to be caught
                // first: errors reported by the service go back with the server's message and
                // never trigger a reconnect.
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                // Exceptions from the reconnect or the second call are not handled by the sibling
                // catch clauses, so they leave the method as thrown, for example as a
                // CommunicationException rather than a COMException.
                InicializaServer();
                ApplyUpdates2 = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ApplyUpdates2 == null) { return DBNull.Value; } else { return ApplyUpdates2; }
            }
            catch (System.TimeoutException exc)
            {
                InicializaServer();
                ApplyUpdates3 = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ApplyUpdates3 == null) { return DBNull.Value; } else { return ApplyUpdates3; }
            }
            catch (System.Exception exc2)
            {
                // The type name is joined to the message with no separator, so a null reference
                // gives System.NullReferenceException followed directly by its text.
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + exc2.Message);
            }
        }

        /// <summary>
        /// Normalises the COM arguments before the call. A null CommandText becomes an empty
        /// string, and Params becomes a one-element array unless it already is an object array. For
        /// example DBNull gives { "" }, 7 gives { 7 }, and an array of two items is passed as it
        /// is.
        /// </summary>
        public object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object Params, ref Object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            if (Params is System.DBNull)
                Params = "";
            object[] Lparams;

            if (Params is object[] && !(Params is System.DBNull))
                Lparams = (object[])Params;
            else
                Lparams = new object[] { Params };
            try
            {
                // Values the service writes back through Lparams are not copied to the caller:
                // Params is reset to an empty string after each returning call, while OwnerData
                // does come back by reference.
                object r = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Lparams, ref OwnerData);
                Params = "";
                return r;
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                InicializaServer();
                // The retry passes the same Lparams array that was built before the first attempt.
                object r2 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Lparams, ref OwnerData);
                Params = "";

                return r2;
            }
            catch (System.TimeoutException exc)
            {
                InicializaServer();
                object r3 = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Lparams, ref OwnerData);
                Params = "";
                return r3;
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + exc2.Message);
            }
        }

        /// <summary>
        /// A DBNull Data becomes { "" }. Anything else is cast to object[] before the try block, so
        /// a non-array value raises InvalidCastException to the caller without the COMException
        /// wrapping.
        /// </summary>
        public object AS_DataRequest(String ProviderName, Object Data)
        {
            object[] Ldata;

            if (!(Data is DBNull))
                Ldata = (object[])Data;
            else
                Ldata = new object[] { "" };

            try
            {
                return this.com.AS_DataRequest(ProviderName, Ldata);
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                // Only a lost connection is retried after a reconnect; a timeout reports the
                // inactivity text and is not retried.
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, Ldata);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + exc2.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest: one retry after a reconnect on a lost
        /// connection, and the inactivity text on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + exc2.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames. OwnerData is passed by reference on both
        /// attempts, so the caller sees what the returning attempt wrote.
        /// </summary>
        public object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + exc2.Message);
            }
        }

        /// <summary>
        /// Row is forwarded as received, without the array normalisation the request methods above
        /// apply; error handling matches AS_GetParams.
        /// </summary>
        public object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + exc2.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A lost connection is raised with its own message and a timeout with
        /// the inactivity text. Params passes through by reference without normalisation.
        /// </summary>
        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + exc2.Message);
            }
        }

        /// <summary>
        /// The input is stored before the cast and before the call, so even a failed login replaces
        /// the data used for later reconnects. Lost connections and timeouts return 0 with the
        /// error text instead of throwing; InicializaServer raises both 1 and a login that cannot
        /// reach the server as failure.
        /// </summary>
        public Int32 ProgramLogin(object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {

                g_data_in = p_data_in;

                // The cast is inside the try, so a non-array input lands in the general catch and
                // is raised with its message only, without the type name that most other methods
                // add.
                object[] d = (object[])p_data_in;
                object[] response;
                Int32 r = this.com.ProgramLogin(d, out response, out p_txtError);

                // The service's array is handed to the COM caller boxed as an object.
                p_data_out = response;
                return r;
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                // The boxed 0 replaces the array only on these two paths, so code that treats
                // p_data_out as an array must check for it first.
                p_data_out = 0;
                p_txtError = exc.Message;
                return 0;
            }
            catch (System.TimeoutException exc)
            {
                p_data_out = 0;
                p_txtError = exc.Message;
                return 0;
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.Message);
            }
        }

        /// <summary>
        /// A DBNull input becomes { "" }; other values are cast outside the try, so a non-array
        /// input escapes as InvalidCastException. Nothing here reconnects: lost connections and
        /// timeouts both report the inactivity text.
        /// </summary>
        public Int32 Generic(Object pDataIN, out Object pDataOUT)
        {
            object[] Intput;
            if (pDataIN is System.DBNull)
                Intput = new object[] { "" };
            else
                Intput = (object[])pDataIN;

            try
            {

                object[] Resultado;
                Int32 a = this.com.Generic(Intput, out Resultado);
                pDataOUT = Resultado;
                return a;
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + exc2.Message);
            }
        }

        /// <summary>
        /// From here on the type name and message are separated by two spaces. No reconnect is
        /// attempted, and both transport failures report the inactivity text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + "  " + exc2.Message);
            }
        }

        /// <summary>
        /// Same error handling as BuscarFechaServidor; the program code is forwarded unchanged.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + "  " + exc2.Message);
            }
        }

        /// <summary>
        /// The cast to object[] is inside the try, so a non-array argument becomes a COMException
        /// naming System.InvalidCastException; pDataOUT receives the service's array, boxed.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] arrPrograma = (object[])pArrPrograma;
                object[] pDataOutWCF;
                this.com.BuscarPathProgramaArreglo(arrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOutWCF);
                pDataOUT = pDataOutWCF;
            }
            catch (System.ServiceModel.FaultException exc1)
            {
                throw new System.Runtime.InteropServices.COMException(exc1.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + "  " + exc2.Message);
            }
        }

        /// <summary>
        /// Same conversion and error handling as BuscarPathProgramaArreglo, returning the service's
        /// integer result.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] arrInput = (object[])pDataIN;
                return com.GenerarRMT(arrInput);
            }
            catch (System.ServiceModel.FaultException exc1)
            {
                throw new System.Runtime.InteropServices.COMException(exc1.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + "  " + exc2.Message);
            }
        }

        /// <summary>
        /// Same conversion and error handling as GenerarRMT, with no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] arrInput = (object[])pDataIN;
                this.com.AsignaEmpresa(arrInput);
            }
            catch (System.ServiceModel.FaultException exc1)
            {
                throw new System.Runtime.InteropServices.COMException(exc1.Message);
            }
            catch (System.ServiceModel.CommunicationException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException exc)
            {
                throw new System.Runtime.InteropServices.COMException(exc.GetType().FullName + "  " + Message);
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + "  " + exc2.Message);
            }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, retries once after a reconnect for both lost connections and
        /// timeouts; pStError and pDataOUT come from the attempt that returns.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] data = (object[])pDataIN;
                object[] pDataIO;
                int Resultado = this.com.EjecutarSQL(data, out pDataIO, out pStError);
                pDataOUT = pDataIO;
                return Resultado;
            }
            catch (System.ServiceModel.FaultException exc1)
            {
                throw new System.Runtime.InteropServices.COMException(exc1.Message);
            }
            catch (System.ServiceModel.CommunicationException ex1)
            {

                InicializaServer();
                // Locals declared in the try block are out of scope in a catch clause, so the
                // input is cast again for the retry.
                object[] data = (object[])pDataIN;
                object[] pDataIO;
                int Resultado = this.com.EjecutarSQL(data, out pDataIO, out pStError);
                pDataOUT = pDataIO;
                return Resultado;
            }
            catch (System.TimeoutException ex)
            {

                InicializaServer();
                object[] data = (object[])pDataIN;
                object[] pDataIO;
                int Resultado = this.com.EjecutarSQL(data, out pDataIO, out pStError);
                pDataOUT = pDataIO;
                return Resultado;
            }
            catch (System.Exception exc2)
            {
                throw new System.Runtime.InteropServices.COMException(exc2.GetType().FullName + "  " + exc2.Message);
            }
        }


        #endregion

        #region "Implementación controlada de Metodo IDisposable, Para Liberar Objeto de memoria"
        /// <summary>
        /// A faulted WCF channel throws if closed, so it is aborted instead. Other states close
        /// normally. Channels replaced by earlier reconnects were already aborted by Set_Appserver.
        /// </summary>
        public void Dispose()
        {
            // com stays null until Set_Appserver has run, and then there is nothing to release.
            if (this.com != null)
            {
                if (((System.ServiceModel.IClientChannel)this.com).State == System.ServiceModel.CommunicationState.Faulted)
                { ((System.ServiceModel.IClientChannel)this.com).Abort(); }
                else { ((System.ServiceModel.IClientChannel)this.com).Close(); }
            }
        }
        #endregion


    }
}
