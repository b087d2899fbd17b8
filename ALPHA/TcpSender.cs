/*
 * Opens a TCP connection to the given host and port, writes the message as one line, flushes and
 * disposes both objects; any exception, including a failure to connect, is caught and discarded,
 * so the caller gets no failure signal.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Data;
using System.Data.SqlClient;

namespace ALPHA
{
    public class TcpSender
    {
        public void SendMessage(string message, string ipAddress, Int32 port)
        {
            try
            {
                // Create a TcpClient.                              

                using (TcpClient client = new TcpClient(ipAddress, port))
                {
                    using (StreamWriter writer = new StreamWriter(client.GetStream())){
                        writer.WriteLine(message);
                        writer.Flush();
                    }
                }

            }
            catch (Exception)
            {
                
            }
        }
    }
}
