/*
 * Drives the P035Protocol instance over a real loopback TCP connection, with the test playing the
 * controller on the accepted socket. Commands written by WriteData arrive as 56-byte frames, read
 * as 14 Int32 words. Controller frames go the other way as 76 bytes (19 words) and are decoded by
 * ReadData. Each test gets a new connection from the constructor, which points the protocol's
 * Stream at it, and Dispose closes both sockets and the listener. Set calls and
 * SystemSettingsModel changes are checked only through the next frame WriteData sends.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using WinPadTrainingApp;
using WinPadTrainingApp.Model;
using Xunit;

namespace WinPadTrainingApp.Tests
{
    public class ProtocolTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back from LocalEndpoint when
        /// connecting.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly TcpClient client = new TcpClient();
        private readonly TcpClient controller;
        private readonly P035Protocol protocol = P035Protocol.Instance;

        public ProtocolTests()
        {
            listener.Start();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            // The connect above is already queued on the started listener, so this accept returns
            // the peer socket.
            controller = listener.AcceptTcpClient();
            // Each test replaces the stream, so the shared protocol writes to and reads from this
            // test's connection.
            protocol.Stream = client.GetStream();
        }

        public void Dispose()
        {
            client.Dispose();
            controller.Dispose();
            listener.Stop();
        }

        /// <summary>
        /// NetworkStream.Read may return fewer bytes than asked for, so the loop keeps reading
        /// until a whole 56-byte command frame is in. It then splits the frame into 14 words in
        /// BitConverter's byte order.
        /// </summary>
        private int[] ReadCommandFrame()
        {
            byte[] buffer = new byte[56];
            int read = 0;
            while (read < buffer.Length)
                read += controller.GetStream().Read(buffer, read, buffer.Length - read);
            int[] words = new int[14];
            for (int i = 0; i < words.Length; i++)
                words[i] = BitConverter.ToInt32(buffer, i * 4);
            return words;
        }

        /// <summary>
        /// Words beyond the given array stay zero in the 76-byte frame. After writing, the method
        /// waits up to 2000 ms for CanRead. SpinUntil's timeout result is dropped, so the tests
        /// check CanRead themselves, and a frame the protocol rejects costs the full two seconds.
        /// </summary>
        private void SendControllerFrame(int[] words)
        {
            byte[] buffer = new byte[76];
            for (int i = 0; i < words.Length; i++)
                BitConverter.GetBytes(words[i]).CopyTo(buffer, i * 4);
            controller.GetStream().Write(buffer, 0, buffer.Length);
            SpinWait.SpinUntil(() => protocol.CanRead, 2000);
        }

        [Fact]
        public void SetCallsReachTheControllerAsTheirWords()
        {
            protocol.SetTrainingMode(TrainingMode.M03);
            protocol.SetPOWERIN(12.5);
            protocol.SetPOWEROUT(20);
            protocol.SetSPEEDIN(0.8);
            protocol.SetSPEEDOUT(1.2);
            protocol.SetELASTICRATIO(4);
            protocol.SetRESISTANCERATIO(2);
            protocol.SetStartInPosition(120f);
            protocol.SetStartOutPosition(1800.0);
            protocol.SetInertiaCompensation(true, 3);
            protocol.SetFitnessMode((int)Protocol.ModeType.SpeedMode);
            protocol.SetStartTraining(true);
            protocol.SetOrig(true);

            protocol.WriteData(out SendToPlcRealTimeData sent);
            int[] w = ReadCommandFrame();

            // Word 0 is the frame header, the same 0x7F7F7F7F a controller frame must carry.
            Assert.Equal(0x7F7F7F7F, w[0]);
            // The mask picks six control bits; after these calls bits 1, 8, 64 and 2048 are set
            // and 32 and 1024 are clear.
            Assert.Equal(1 | 8 | 64 | 2048, w[1] & (1 | 8 | 32 | 64 | 1024 | 2048));
            // Power and speed go out scaled by ten as whole numbers: 12.5 → 125, 20 → 200, 0.8 → 8
            // and 1.2 → 12. The start positions in words 8 and 9 go out unscaled, so 120f is sent
            // as 120.
            Assert.Equal(new[] { 125, 200, 8, 12, 3, 120, 1800 }, new[] { w[3], w[4], w[5], w[6], w[7], w[8], w[9] });
            // Inertia level 3, elastic ratio 4 and resistance ratio 2 are sent as given.
            Assert.Equal(new[] { 3, 4, 2 }, new[] { w[11], w[12], w[13] });
            Assert.Equal(TrainingMode.M03, protocol.GetTargetTrainingMode());
            // The out value carries the same control word that went over the socket.
            Assert.Equal(w[1], sent.iD1ControlInt);

            // Switching the test mode and clearing a command bit leave only the new bits.
            protocol.SetFitnessMode((int)Protocol.ModeType.FitnessMode);
            protocol.SetOrig(false);
            protocol.SetInertiaCompensation(false, 0);
            protocol.WriteData(out sent);
            w = ReadCommandFrame();
            // Between the two frames bits 8, 64 and 2048 were cleared and bit 1024 was set, while
            // bit 1 stayed.
            Assert.Equal(1 | 1024, w[1] & (1 | 8 | 32 | 64 | 1024 | 2048));
            // Inertia compensation off sends level 0 in word 11.
            Assert.Equal(0, w[11]);
            // Leaves the shared protocol with training stopped for the tests that follow.
            protocol.SetStartTraining(false);
        }

        [Fact]
        public void SettingsChangesReachTheController()
        {
            // This object is never handed to the protocol here, yet its setters change the next
            // frame.
            var settings = new SystemSettingsModel();
            settings.SysMode = false;
            settings.AutoCalibrate = true;
            settings.EccStartPoint = 1500;
            settings.InertiaLevel = 5;
            protocol.WriteData(out SendToPlcRealTimeData sent);
            int[] w = ReadCommandFrame();
            // Within bits 4, 8 and 16, SysMode false leaves bit 4 clear while bits 8 and 16 are
            // set. Bit 8 follows Inertia, as the frame after Inertia is turned off shows.
            Assert.Equal(8 | 16, w[1] & (4 | 8 | 16));
            // EccStartPoint uses word 9, the word SetStartOutPosition fills, and InertiaLevel uses
            // word 11.
            Assert.Equal(new[] { 1500, 5 }, new[] { w[9], w[11] });

            // Inertia off sends level 0; turning it on again resends the kept level.
            settings.Inertia = false;
            protocol.WriteData(out sent);
            w = ReadCommandFrame();
            // Bit 8 and the level word both drop to 0 while inertia is off.
            Assert.Equal(new[] { 0, 0 }, new[] { w[1] & 8, w[11] });
            settings.Inertia = true;
            protocol.WriteData(out sent);
            // InertiaLevel 5 was kept while inertia was off and is sent again.
            Assert.Equal(5, ReadCommandFrame()[11]);
        }

        [Fact]
        public void ControllerFrameBecomesRealTimeData()
        {
            int[] words = new int[19];
            words[0] = 0x7F7F7F7F;
            words[1] = 1 | (1 << 13);   // concentric, origin set
            words[2] = 4;               // door opened
            words[3] = 12345;           // position
            words[4] = -5000;           // speed
            words[6] = 456;             // power
            words[7] = 2;
            words[8] = 150;             // coast in
            words[12] = -1234;          // energy in
            words[14] = 3;
            words[15] = 980;            // pull in
            words[16] = -250;           // RFD
            words[18] = 1237;
            SendControllerFrame(words);

            // SendControllerFrame already waited for this flag; asserting it here makes a timeout
            // fail the test.
            Assert.True(protocol.CanRead);
            protocol.ReadData(out RecvFromPlcRealTimeData frame);
            Assert.True(frame.bIn);
            Assert.False(frame.bOut);
            Assert.True(frame.bSetOrigFinished);
            Assert.Equal(4, frame.iD2_Exception);
            Assert.Equal(2, frame.iD7_TrainingMode);
            // Raw position 12345 reads back as 123.0.
            Assert.Equal(123.0, frame.GetRealPos());

            // The assertions below fix each conversion. Position 12345 → 1.23, speed -5000 → -0.5
            // and power 456 → 45.6. Energy -1234 → 123.4 and RFD -250 → 25, both with the sign
            // dropped. Coast 150 → 1.5, and word 14 becomes the repetition count Co.
            frame.ToRealTimeData(out RealTimeData data);
            // The bIn bit of word 1 makes the sample concentric.
            Assert.Equal(RealTimeDataType.Con, data.TS);
            Assert.Equal(1.23f, data.Pos);
            Assert.Equal(-0.5f, data.Sp);
            Assert.Equal(45.6f, data.Po);
            Assert.Equal(123.4f, data.En);
            Assert.Equal(10f, data.St);
            Assert.Equal(1.5f, data.Ti);
            Assert.Equal(25f, data.RFD);
            Assert.Equal(3, data.Co);
        }

        [Fact]
        public void FrameWithWrongHeaderIsIgnored()
        {
            int[] words = new int[19];
            // Any header other than 0x7F7F7F7F.
            words[0] = 0x12345678;
            words[1] = 1;
            words[7] = 5;
            SendControllerFrame(words);

            // Reading still fills the out value, but with none of the sent words. bIn and the mode
            // stay at their defaults although words 1 and 7 are set, and CanRead stays false.
            protocol.ReadData(out RecvFromPlcRealTimeData frame);
            Assert.NotEqual(0x7F7F7F7F, frame.iD0_Header);
            Assert.False(frame.bIn);
            Assert.Equal(0, frame.iD7_TrainingMode);
            Assert.False(protocol.CanRead);
        }
    }
}
