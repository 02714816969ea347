/*
 * Decodes a frame of 32-bit words received from the PLC into named fields, then turns them into
 * display values. ReceiveFromPlcData converts the byte buffer through ToolClass.bytesToIntArray.
 * It copies words 1 to 18 into the backing fields only when word 0 equals the expected header. The
 * bool properties are views over single bits of the control word (word 1) and the exception word
 * (word 2), so they change whenever an accepted frame replaces those words. ToRealTimeData and
 * GetRealPos read the stored words and scale them, so they reflect the most recently accepted
 * frame.
 */
using System;
using WinPadTrainingApp.Uti;

namespace WinPadTrainingApp
{
    // Write%Read里Read数据内容
    public class RecvFromPlcRealTimeData
    {
        /// <summary>
        /// Single-bit masks for the control word. Each value is 1 shifted left by the bit number in
        /// its name, e.g. b8 is 1 &lt;&lt; 8 = 256 and b14 is 1 &lt;&lt; 14 = 16384. Bits 2 to 7
        /// and bit 12 have no mask here, so no property in this class reports them.
        /// </summary>
        private int _D1b0_In = 1;
        private int _D1b1_Out = 2;
        private int _D1b8_SetStartIn = 256;
        private int _D1b9_SetStartOut = 512;
        private int _D1b10_SetStartInEnd = 1024;
        private int _D1b11_SetStartOutEnd = 2048;
        private int _D1b13_OrigSetFinished = 8192;
        private int _D1b14_MotorOrigSetFinished = 16384;

        /// <summary>
        /// Single-bit masks for the exception word, bits 0 to 5 (1, 2, 4, 8, 16, 32). Several can
        /// be set in the same word, and each property tests only its own bit.
        /// </summary>
        private int _D2b0_RopeOverStroke = 1;
        private int _D2b1_StrengthBeyondLimit = 2;
        private int _D2b2_DoorOpened = 4;
        private int _D2b3_PlcDataException = 8;
        private int _D2b4_EthercatCommunicationAbnormal = 16;
        private int _D2b5_EmergencyStop = 32;

        /// <summary>
        /// 重力加速度
        /// </summary>
        const float gValue = 9.8f;

        /// <summary>
        /// Raw words of the last accepted frame. The number after iD is the index in the int array
        /// that ReceiveFromPlcData reads. All of them stay 0 until a frame with a matching header
        /// arrives.
        /// </summary>
        private int _iD0_Header;
        private int _iD1_ControlWord;
        private int _iD2_Exception;
        private int _iD3_RealConPos;
        private int _iD4_Speed;
        private int _iD5_Torque;
        private int _iD6_Power;
        private int _iD7_TrainingMode;
        private int _iD8_CoastIn;
        private int _iD9_CoastOut;
        private int _iD10_PosIn;
        private int _iD11_PosOut;
        private int _iD12_EnergeIn;
        private int _iD13_EnergeOut;
        private int _iD14_CountPlan;
        private int _iD15_PullIn;
        private int _iD16_RFD;
        private int _iD17_PullOut;
        private int _iD18_RealPos;

        /// <summary>
        /// Reads bit 0 of the control word. The setter changes only that bit: with the word at 3,
        /// setting false gives 2, and setting true gives 3 again. The next accepted frame
        /// overwrites the whole word, so a value set here lasts only until ReceiveFromPlcData
        /// stores new data.
        /// </summary>
        public bool bIn
        {
            get { return (_iD1_ControlWord & _D1b0_In) > 0; }
            set
            {
                _bIn = value;
                if (_bIn) _iD1_ControlWord |= _D1b0_In;
                else _iD1_ControlWord &= ~_D1b0_In;
            }
        }
        private bool _bIn = false;

        /// <summary>
        /// Bit 1 of the control word. ToRealTimeData treats In and Out as a pair: exactly one of
        /// them set selects a direction, while both set or both clear mean standby.
        /// </summary>
        public bool bOut
        {
            get { return (_iD1_ControlWord & _D1b1_Out) > 0; }
            set
            {
                _bOut = value;
                if (_bOut) _iD1_ControlWord |= _D1b1_Out;
                else _iD1_ControlWord &= ~_D1b1_Out;
            }
        }
        private bool _bOut = false;

        /// <summary>
        /// Bits 8 to 11 (256, 512, 1024, 2048) use the same pattern as bIn: the getter tests the
        /// bit, and the setter sets or clears just that bit in the control word.
        /// </summary>
        public bool bSetStartIn
        {
            get { return (_iD1_ControlWord & _D1b8_SetStartIn) > 0; }
            set
            {
                _bSetStartIn = value;
                if (_bSetStartIn) _iD1_ControlWord |= _D1b8_SetStartIn;
                else _iD1_ControlWord &= ~_D1b8_SetStartIn;
            }
        }
        private bool _bSetStartIn = false;

        public bool bSetStartOut
        {
            get { return (_iD1_ControlWord & _D1b9_SetStartOut) > 0; }
            set
            {
                _bSetStartOut = value;
                if (_bSetStartOut) _iD1_ControlWord |= _D1b9_SetStartOut;
                else _iD1_ControlWord &= ~_D1b9_SetStartOut;
            }
        }
        private bool _bSetStartOut = false;

        public bool bSetStartInEnd
        {
            get { return (_iD1_ControlWord & _D1b10_SetStartInEnd) > 0; }
            set
            {
                _bSetStartInEnd = value;
                if (_bSetStartInEnd) _iD1_ControlWord |= _D1b10_SetStartInEnd;
                else _iD1_ControlWord &= ~_D1b10_SetStartInEnd;
            }
        }
        private bool _bSetStartInEnd = false;

        public bool bSetStartOutEnd
        {
            get { return (_iD1_ControlWord & _D1b11_SetStartOutEnd) > 0; }
            set
            {
                _bSetStartOutEnd = value;
                if (_bSetStartOutEnd) _iD1_ControlWord |= _D1b11_SetStartOutEnd;
                else _iD1_ControlWord &= ~_D1b11_SetStartOutEnd;
            }
        }
        private bool _bSetStartOutEnd = false;

        /// <summary>
        /// Bit 13 of the control word. Bit 12 is not read by any property, which is why the masks
        /// jump from 2048 to 8192.
        /// </summary>
        public bool bSetOrigFinished
        {
            get { return (_iD1_ControlWord & _D1b13_OrigSetFinished) > 0; }
            set
            {
                _bSetOrigFinished = value;
                if (_bSetOrigFinished) _iD1_ControlWord |= _D1b13_OrigSetFinished;
                else _iD1_ControlWord &= ~_D1b13_OrigSetFinished;
            }
        }
        private bool _bSetOrigFinished = false;

        /// <summary>
        /// Bit 14 (16384), the highest control-word bit decoded by this class.
        /// </summary>
        public bool bSetMotorOrigFinished
        {
            get { return (_iD1_ControlWord & _D1b14_MotorOrigSetFinished) > 0; }
            set
            {
                _bSetMotorOrigFinished = value;
                if (_bSetMotorOrigFinished) _iD1_ControlWord |= _D1b14_MotorOrigSetFinished;
                else _iD1_ControlWord &= ~_D1b14_MotorOrigSetFinished;
            }
        }
        private bool _bSetMotorOrigFinished = false;

        /// <summary>
        /// Bit 0 of the exception word. All exception properties read word 2 as stored, so an
        /// accepted frame whose word 2 is 0 clears every one of them at once.
        /// </summary>
        public bool bRopeOverStroke
        {
            get { return (_iD2_Exception & _D2b0_RopeOverStroke) > 0; }
            set
            {
                _bRopeOverStroke = value;
                if (_bRopeOverStroke) _iD2_Exception |= _D2b0_RopeOverStroke;
                else _iD2_Exception &= ~_D2b0_RopeOverStroke;
            }
        }
        private bool _bRopeOverStroke = false;

        public bool bStrengthBeyondLimit
        {
            get { return (_iD2_Exception & _D2b1_StrengthBeyondLimit) > 0; }
            set
            {
                _bStrengthBeyondLimit = value;
                if (_bStrengthBeyondLimit) _iD2_Exception |= _D2b1_StrengthBeyondLimit;
                else _iD2_Exception &= ~_D2b1_StrengthBeyondLimit;
            }
        }
        private bool _bStrengthBeyondLimit = false;

        public bool bDoorOpened
        {
            get { return (_iD2_Exception & _D2b2_DoorOpened) > 0; }
            set
            {
                _bDoorOpened = value;
                if (_bDoorOpened) _iD2_Exception |= _D2b2_DoorOpened;
                else _iD2_Exception &= ~_D2b2_DoorOpened;
            }
        }
        private bool _bDoorOpened = false;

        public bool bPlcDataException
        {
            get { return (_iD2_Exception & _D2b3_PlcDataException) > 0; }
            set
            {
                _bPlcDataException = value;
                if (_bPlcDataException) _iD2_Exception |= _D2b3_PlcDataException;
                else _iD2_Exception &= ~_D2b3_PlcDataException;
            }
        }
        private bool _bPlcDataException = false;

        public bool bEthercatCommunicationAbnormal
        {
            get { return (_iD2_Exception & _D2b4_EthercatCommunicationAbnormal) > 0; }
            set
            {
                _bEthercatCommunicationAbnormal = value;
                if (_bEthercatCommunicationAbnormal) _iD2_Exception |= _D2b4_EthercatCommunicationAbnormal;
                else _iD2_Exception &= ~_D2b4_EthercatCommunicationAbnormal;
            }
        }
        private bool _bEthercatCommunicationAbnormal = false;

        /// <summary>
        /// Bit 5 (32) of the exception word. For example, word 2 equal to 36 (32 + 4) makes both
        /// EmergencyStop and bDoorOpened true and the other exception properties false.
        /// </summary>
        public bool EmergencyStop
        {
            get { return (_iD2_Exception & _D2b5_EmergencyStop) > 0; }
            set
            {
                _bEmergencyStop = value;
                if (_bEmergencyStop) _iD2_Exception |= _D2b5_EmergencyStop;
                else _iD2_Exception &= ~_D2b5_EmergencyStop;
            }
        }
        private bool _bEmergencyStop = false;


        /// <summary>
        /// Word 0 of the frame. ReceiveFromPlcData stores it before comparing it. After a rejected
        /// frame this holds the mismatching value, while words 1 to 18 still hold the previous
        /// accepted frame.
        /// </summary>
        public int iD0_Header
        {
            get
            {
                return _iD0_Header;
            }

            set
            {
                _iD0_Header = value;
            }
        }
        /// <summary>
        /// Assigning this replaces all control-word bits at once, so every bool property from bIn
        /// to bSetMotorOrigFinished changes with it.
        /// </summary>
        public int iD1_ControlWord
        {
            get
            {
                return _iD1_ControlWord;
            }

            set
            {
                _iD1_ControlWord = value;
            }
        }
        /// <summary>
        /// Assigning this replaces all exception bits at once, so bRopeOverStroke through
        /// EmergencyStop all change with it.
        /// </summary>
        public int iD2_Exception
        {
            get
            {
                return _iD2_Exception;
            }

            set
            {
                _iD2_Exception = value;
            }
        }

        /// <summary>
        /// Word 3. ToRealTimeData reads it through the backing field to compute Pos.
        /// </summary>
        public int iD3_RealConPos
        {
            get
            {
                return _iD3_RealConPos;
            }

            set
            {
                _iD3_RealConPos = value;
            }
        }

        public int iD4_Speed
        {
            get
            {
                return _iD4_Speed;
            }

            set
            {
                _iD4_Speed = value;
            }
        }

        public int iD5_Torque
        {
            get
            {
                return _iD5_Torque;
            }

            set
            {
                _iD5_Torque = value;
            }
        }

        public int iD6_Power
        {
            get
            {
                return _iD6_Power;
            }

            set
            {
                _iD6_Power = value;
            }
        }

        public int iD7_TrainingMode
        {
            get
            {
                return _iD7_TrainingMode;
            }

            set
            {
                _iD7_TrainingMode = value;
            }
        }

        public int iD8_CoastIn
        {
            get
            {
                return _iD8_CoastIn;
            }

            set
            {
                _iD8_CoastIn = value;
            }
        }

        public int iD9_CoastOut
        {
            get
            {
                return _iD9_CoastOut;
            }

            set
            {
                _iD9_CoastOut = value;
            }
        }

        public int iD10_PosIn
        {
            get
            {
                return _iD10_PosIn;
            }

            set
            {
                _iD10_PosIn = value;
            }
        }

        public int iD11_PosOut
        {
            get
            {
                return _iD11_PosOut;
            }

            set
            {
                _iD11_PosOut = value;
            }
        }

        public int iD12_EnergeIn
        {
            get
            {
                return _iD12_EnergeIn;
            }

            set
            {
                _iD12_EnergeIn = value;
            }
        }

        public int iD13_EnergeOut
        {
            get
            {
                return _iD13_EnergeOut;
            }

            set
            {
                _iD13_EnergeOut = value;
            }
        }

        public int iD14_CountPlan
        {
            get
            {
                return _iD14_CountPlan;
            }

            set
            {
                _iD14_CountPlan = value;
            }
        }

        public int iD15_PullIn
        {
            get
            {
                return _iD15_PullIn;
            }

            set
            {
                _iD15_PullIn = value;
            }
        }

        public int iD16_RFD
        {
            get
            {
                return _iD16_RFD;
            }

            set
            {
                _iD16_RFD = value;
            }
        }

        public int iD17_PullOut
        {
            get
            {
                return _iD17_PullOut;
            }

            set
            {
                _iD17_PullOut = value;
            }
        }

        /// <summary>
        /// Word 18, which GetRealPos scales.
        /// </summary>
        public int iD18_RealPos
        {
            get
            {
                return _iD18_RealPos;
            }

            set
            {
                _iD18_RealPos = value;
            }
        }

        /// <summary>
        /// 读取写入的字符
        /// </summary>
        /// <param name="buffer"></param>
        public void ReceiveFromPlcData(byte[] buffer)
        {
            int[] iArray = new int[buffer.Length / 4];
            // The array must hold at least 19 elements. Otherwise the index reads below throw
            // IndexOutOfRangeException, and an empty array already fails at iArray[0].
            iArray = ToolClass.bytesToIntArray(buffer);
            iD0_Header = iArray[0];
            // Fixed header value, the same number SendToPlcRealTimeData uses for its heart word.
            // The method returns nothing either way, so a caller learns the outcome by checking
            // iD0_Header against this value.
            if (iD0_Header == 2139062143) 
            {
                // Each word goes to the property with the same index. The position in the array is
                // the only thing that ties a word to its meaning, so this order must match the
                // sender's layout.
                iD1_ControlWord = iArray[1];
                iD2_Exception = iArray[2];
                iD3_RealConPos = iArray[3];
                iD4_Speed = iArray[4];
                iD5_Torque = iArray[5];
                iD6_Power = iArray[6];
                iD7_TrainingMode = iArray[7];
                iD8_CoastIn = iArray[8];
                iD9_CoastOut = iArray[9];
                iD10_PosIn = iArray[10];
                iD11_PosOut = iArray[11];
                iD12_EnergeIn = iArray[12];
                iD13_EnergeOut = iArray[13];
                iD14_CountPlan = iArray[14];
                iD15_PullIn = iArray[15];
                iD16_RFD = iArray[16];
                iD17_PullOut = iArray[17];
                iD18_RealPos = iArray[18];
            }
            else
            {

            }
        }

        /// <summary>
        /// 获得实时数据
        /// </summary>
        public void ToRealTimeData(out Model.RealTimeData data)
        {
            // A new object is built on every call. Fields not assigned in the chosen branch keep
            // whatever defaults RealTimeData gives them.
            data = new Model.RealTimeData();
            // Con when only In is set, Ecc when only Out is set. Both set or both clear fall
            // through to Standby, which leaves En, St and Ti unassigned.
            if (bIn && (!bOut))
            {
                data.TS = RealTimeDataType.Con;//向心
                // Words are in tenths. EnergeIn -1234 gives Round(-123.4, 2) = -123.4, and Abs
                // then gives 123.4, so the sign is dropped.
                data.En = (float)Math.Abs(Math.Round(iD12_EnergeIn * 0.1, 2));
                // Tenths divided by gValue: PullIn 490 gives 49.0 / 9.8 = 5.0. Unlike En, the sign
                // is kept.
                data.St = (float)Math.Round(iD15_PullIn * 0.1 / gValue, 2);
                // The count times 10, divided by 1000: CoastIn 150 gives 1500 / 1000 = 1.5. The
                // float literals keep the division from truncating as integer division would.
                data.Ti = (float)Math.Round((iD8_CoastIn * 10f / 1000f), 2);
            }
            else if ((!bIn) && bOut)
            {
                data.TS = RealTimeDataType.Ecc;//离心
                // Same scaling as the Con branch, but it reads the Out words 13, 17 and 9 instead
                // of 12, 15 and 8.
                data.En = (float)Math.Abs(Math.Round(iD13_EnergeOut * 0.1, 2));
                data.St = (float)Math.Round(iD17_PullOut * 0.1 / gValue, 2);
                data.Ti = (float)Math.Round((iD9_CoastOut * 10f / 1000f), 2);
            }
            else
            {
                data.TS = RealTimeDataType.Standby;//待机
            }
            // Tenths, then divided by 1000: 12345 gives 1234.5 / 1000 = 1.2345, rounded to 1.23.
            // This line and the four after it run in every state, including Standby.
            data.Pos = (float)Math.Round(_iD3_RealConPos * 0.1 / 1000, 2);//规划位置
            // Abs is applied after scaling, so RFD -87 gives 8.7.
            data.RFD = (float)Math.Round(Math.Abs(iD16_RFD * 0.1), 2);//变化率
            // Power 755 gives 75.5, and the sign is kept.
            data.Po = (float)Math.Round(iD6_Power * 0.1, 2);//功率
            // Speed 2500 gives 250 / 1000 = 0.25.
            data.Sp = (float)Math.Round(iD4_Speed * 0.1 / 1000, 2);//速度
            // The plan count is copied without scaling.
            data.Co = iD14_CountPlan;
        }

        /// <summary>
        /// 获取电机位置
        /// </summary>
        /// <returns></returns>
        public double GetRealPos()
        {
            // Both operands are int, so the division truncates toward zero before the result
            // widens to double: 1234 gives 123.0 and -15 gives -1.0.
            return (iD18_RealPos / 10);
        }

        /// <summary>
        /// Returns only the short form, built from the plan count and the In and Out bits, e.g.
        /// Index:7,In:True,Out:False.
        /// </summary>
        public override string ToString()
        {
            string str = "Device->PC" + Environment.NewLine +
                  string.Format("ControlWord:              {0}{1}", iD1_ControlWord, Environment.NewLine) +
                  string.Format("          In:                 {0}{1}", bIn, Environment.NewLine) +
                  string.Format("          Out:                {0}{1}", bOut, Environment.NewLine) +
                  string.Format("          SetStartIn:         {0}{1}", bSetStartIn, Environment.NewLine) +
                  string.Format("          SetStartOut:        {0}{1}", bSetStartOut, Environment.NewLine) +
                  string.Format("          SetStartInEnd:      {0}{1}", bSetStartInEnd, Environment.NewLine) +
                  string.Format("          SetStartOutEnd:     {0}{1}", bSetStartOutEnd, Environment.NewLine) +
                  string.Format("          OrigSetFinished:    {0}{1}", bSetOrigFinished, Environment.NewLine) +
                  string.Format("Exception:                    {0}{1}", iD2_Exception, Environment.NewLine) +
                  string.Format("          RopeOverStroke:     {0}{1}", bRopeOverStroke, Environment.NewLine) +
                  string.Format("          StrengthBeyondLimit:{0}{1}", bStrengthBeyondLimit, Environment.NewLine) +
                  string.Format("          DoorOpened:         {0}{1}", bDoorOpened, Environment.NewLine) +
                  string.Format("          PlcDataException:   {0}{1}", bPlcDataException, Environment.NewLine) +
                  string.Format("          EthercatCommunicationAbnormal:      {0}{1}", bEthercatCommunicationAbnormal, Environment.NewLine) +
                  string.Format("          EmergencyStop:      {0}{1}", EmergencyStop, Environment.NewLine) +
                  string.Format("ConPos:                   {0}{1}", iD3_RealConPos, Environment.NewLine) +
                  string.Format("Speed:                    {0}{1}", iD4_Speed, Environment.NewLine) +
                  string.Format("Torque:                   {0}{1}", iD5_Torque, Environment.NewLine) +
                  string.Format("Power:                    {0}{1}", iD6_Power, Environment.NewLine) +
                  string.Format("TrainingMode:             {0}{1}", iD7_TrainingMode, Environment.NewLine) +
                  string.Format("CoastIn:                  {0}{1}", iD8_CoastIn, Environment.NewLine) +
                  string.Format("CoastOut:                 {0}{1}", iD9_CoastOut, Environment.NewLine) +
                  string.Format("PosIn:                    {0}{1}", iD10_PosIn, Environment.NewLine) +
                  string.Format("PosOut:                   {0}{1}", iD11_PosOut, Environment.NewLine) +
                  string.Format("EnergeIn:                 {0}{1}", iD12_EnergeIn, Environment.NewLine) +
                  string.Format("EnergeOut:                {0}{1}", iD13_EnergeOut, Environment.NewLine) +
                  string.Format("CountPlan:                {0}{1}", iD14_CountPlan, Environment.NewLine) +
                  string.Format("PullIn:                   {0}{1}", iD15_PullIn, Environment.NewLine) +
                  string.Format("RFD:                      {0}{1}", iD16_RFD, Environment.NewLine) +
                  string.Format("PullOut:                  {0}{1}", iD17_PullOut, Environment.NewLine) +
                  string.Format("ReadPos:                  {0}{1}{2}", iD18_RealPos, Environment.NewLine, Environment.NewLine);
            var shortStr = string.Format("Index:{0},In:{1},Out:{2}",
                iD14_CountPlan, bIn, bOut);
            var number = string.Format("Index:{0}", iD14_CountPlan);

            return shortStr;
        }
    }
}
