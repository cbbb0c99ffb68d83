/*
 * Tests the PLC screen against FakePlc, a TCP listener on the loopback address. A send turns the
 * trimmed sub-tank text into a WRS command on DM100 in hex, two characters to a word, and ends it
 * with CR. The sub-tank is then listed in the screen's grid with the PLC's reply. Blank input is
 * refused with a message box, an error reply is listed as given, and a refused connection is
 * listed with a message other than OK. Each test logs in as alice with settings that point at the
 * fake's port.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PELLAVEL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A PLC on 127.0.0.1 that records each CR-ended command and answers it with one reply.
    /// </summary>
    sealed class FakePlc : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back after Start.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Commands = new List<string>();
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>
        /// The fake answers every command with this same reply, followed by CRLF.
        /// </summary>
        public FakePlc(string reply)
        {
            listener.Start();
            // A background thread serves one connection at a time: it reads one command up to a CR
            // or the end of the stream, records it, replies and closes. If a client sent two
            // commands on one connection, only the first would be recorded.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            NetworkStream stream = client.GetStream();
                            StringBuilder command = new StringBuilder();
                            int b;
                            // Appending before the comparison keeps the CR in the recorded
                            // command, as the expected strings show.
                            while ((b = stream.ReadByte()) != -1 && command.Append((char)b)[command.Length - 1] != '\r') { }
                            // The command is recorded before the reply is written, so once the
                            // form has its answer the command is already in the list.
                            lock (Commands) Commands.Add(command.ToString());
                            byte[] answer = Encoding.ASCII.GetBytes(reply + "\r\n");
                            stream.Write(answer, 0, answer.Length);
                        }
                    }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Stopping the listener makes the waiting AcceptTcpClient throw, and the
            // SocketException catch then ends the thread.
            listener.Stop();
        }
    }

    public class PlcTests : IDisposable
    {
        public PlcTests()
        {
            Helpers.SetUsers(new[] { "alice", "secret", "1" });
        }

        public void Dispose()
        {
            Helpers.CloseForms();
        }

        private static frmPLCcommunication OpenPlc(int port)
        {
            // The DM value "100" gives the DM100 in the expected commands.
            Helpers.WriteSettings(port, "100");
            Helpers.PressKey(Helpers.LogIn("alice", "secret"), Keys.F1);
            return Helpers.OpenForm<frmPLCcommunication>();
        }

        private static string[] Sends(Form plc)
        {
            DataTable sends = (DataTable)((DataGrid)plc.Controls["dataGrid1"]).DataSource;
            // Each send is turned into "sub-tank|result" for comparison.
            return sends.Rows.Cast<DataRow>().Select(row => row["Sub-Tank"] + "|" + row["Result"]).ToArray();
        }

        [Fact]
        public void Send_WritesTheTextTwoCharactersToAWord_AndListsTheReply()
        {
            using (FakePlc plc = new FakePlc("OK"))
            {
                frmPLCcommunication form = OpenPlc(plc.Port);

                form.Controls["tbxSubTank"].Text = " AB1 ";
                Helpers.Click(form, "btnSend");
                form.Controls["tbxSubTank"].Text = "AB12";
                Helpers.PressKey(form, Keys.F4);

                // Traced: " AB1 " is trimmed to "AB1" and written as two words, 4142 for "AB" and
                // 3100 for "1" padded with a zero byte; "AB12" gives 4142 3132. The second send
                // uses F4, which sends just as the button does.
                Assert.Equal(new[] { "WRS DM100.H 2 4142 3100\r", "WRS DM100.H 2 4142 3132\r" }, plc.Commands);
                Assert.Equal(new[] { "AB1|OK", "AB12|OK" }, Sends(form));
                // After a send, the focus goes back to the sub-tank box for the next entry.
                Assert.True(form.Controls["tbxSubTank"].Focused);
            }
        }

        [Fact]
        public void ABlankSubTank_IsAskedFor_AndNotSent()
        {
            using (FakePlc plc = new FakePlc("OK"))
            {
                frmPLCcommunication form = null;
                // The form is opened inside ConfirmingMessageBoxes, so the warning box that the
                // send shows runs on the helper's thread and is closed there.
                string[] boxes = Helpers.ConfirmingMessageBoxes(() =>
                {
                    form = OpenPlc(plc.Port);
                    form.Controls["tbxSubTank"].Text = "  ";
                    Helpers.Click(form, "btnSend");
                });

                Assert.Equal(new[] { "Please Input Sub-Tank" }, boxes);
                // Nothing reaches the PLC and nothing is listed.
                Assert.Empty(plc.Commands);
                Assert.Empty(Sends(form));
                Assert.True(form.Controls["tbxSubTank"].Focused);
            }
        }

        [Fact]
        public void AnErrorReply_IsListedAsSuch()
        {
            using (FakePlc plc = new FakePlc("E1"))
            {
                frmPLCcommunication form = OpenPlc(plc.Port);
                form.Controls["tbxSubTank"].Text = "X";
                Helpers.Click(form, "btnSend");

                // The reply E1 is listed as the result unchanged.
                Assert.Equal(new[] { "X|E1" }, Sends(form));
            }
        }

        [Fact]
        public void ARefusedConnection_IsListed_AndClearEmptiesTheList()
        {
            int port;
            // Disposing the fake stops its listener, so a connection to the noted port is refused.
            using (FakePlc closed = new FakePlc("OK")) port = closed.Port;
            frmPLCcommunication form = OpenPlc(port);
            form.Controls["tbxSubTank"].Text = "X";
            Helpers.Click(form, "btnSend");

            // The test does not fix the text of the refusal, only that some message other than OK
            // follows the sub-tank.
            string result = Sends(form).Single();
            Assert.StartsWith("X|", result);
            Assert.NotEqual("X|", result);
            Assert.NotEqual("X|OK", result);

            // F2 empties both the list and the sub-tank box.
            Helpers.PressKey(form, Keys.F2);
            Assert.Empty(Sends(form));
            Assert.Equal("", form.Controls["tbxSubTank"].Text);
        }
    }
}
