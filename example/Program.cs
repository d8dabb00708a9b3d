// Hace la parte del programa cliente (Delphi/MIDAS) con el KNmceseg real:
// Ejemplo host:puerto servicio usuario clave
using System;
using System.Text;
using KNmcesegBD;

namespace Ejemplo
{
    public static class Program
    {
        /// <summary>
        /// Main reads args[0] to args[3] with no length check, so running it with fewer than four
        /// arguments throws IndexOutOfRangeException.
        /// </summary>
        public static void Main(string[] args)
        {
            KNmceseg objKNmceseg = new KNmceseg();
            objKNmceseg.Set_Appserver(args[0], args[1]);
            object objDatos;
            string stError;
            // User and password travel as a two-element object array; a return of 0 means success,
            // and only then is objDatos cast to object[] and its first element printed, otherwise
            // the server's error text in stError is shown.
            int inCodigo = objKNmceseg.ProgramLogin(new object[] { args[2], args[3] }, out objDatos, out stError);
            Console.WriteLine("ProgramLogin: " + inCodigo + " " + (inCodigo == 0 ? ((object[])objDatos)[0] : stError));
            if (inCodigo == 0)
            {
                int inErrores, inRegistros;
                // objOwner is passed by ref to both provider calls and may be replaced by them;
                // objParams starts as DBNull.Value rather than null.
                object objOwner = null, objParams = DBNull.Value;
                object objResultado = objKNmceseg.AS_ApplyUpdates("dspEmpleados", Encoding.UTF8.GetBytes("1;Ana;Bogota"),
                                                                  0, out inErrores, ref objOwner);
                Console.WriteLine("AS_ApplyUpdates: errores " + inErrores + ", resultado " + objResultado.GetType().Name);
                // Count -1 asks the provider for all records, as in MIDAS; the result is cast to
                // byte[] and decoded as UTF-8, so a result of any other type throws
                // InvalidCastException.
                byte[] arrPaquete = (byte[])objKNmceseg.AS_GetRecords("dspEmpleados", -1, out inRegistros, 0, null,
                                                                      ref objParams, ref objOwner);
                Console.WriteLine("AS_GetRecords: " + inRegistros + " registro(s): " + Encoding.UTF8.GetString(arrPaquete));
                Console.WriteLine("BuscarFechaServidor: " + objKNmceseg.BuscarFechaServidor());
            }
            objKNmceseg.Dispose();
        }
    }
}
