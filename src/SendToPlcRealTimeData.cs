/*
 * Holds the command frame the PC sends to the PLC and serializes it to bytes. The control word
 * (word 1) is edited bit by bit through the bool properties, while words 3 to 13 hold numeric
 * settings that start at preset defaults. GetWriteBytes packs the read-only header word, the
 * control word and the settings in index order and pads the result with zeros to a requested
 * length. Callers set the properties first and then call GetWriteBytes, because the bytes capture
 * the values at that moment and later changes do not affect an array already returned.
 */
using System;
using System.Collections.Generic;

namespace WinPadTrainingApp
{
    public class SendToPlcRealTimeData
    {
        /// <summary>
        /// Single-bit masks for the control word, bits 0 to 12 with no gaps. Each value is 1
        /// &lt;&lt; n for the n in its name, e.g. b7 is 128 and b12 is 4096.
        /// </summary>
        private int _D1b0_Start = 1;
        private int _D1b1_End = 2;
        private int _D1b2_SysMode = 4;
        private int _D1b3_InertiaCompensationFlag = 8;
        private int _D1b4_StartPositionFlag = 16;
        private int _D1b5_TestMode_Strength = 32;
        private int _D1b6_TestMode_Speed = 64;
        private int _D1b7_Pause = 128;
        private int _D1b8_StartInEnd = 256;
        private int _D1b9_StartOutEnd = 512;
        private int _D1b10_TestMode_Power = 1024;
        private int _D1b11_SetOrig = 2048;
        private int _D1b12_SetMotorOrig = 4096;

        /// <summary>
        /// Bit 0 of the control word. The getter tests the bit, and the setter sets or clears only
        /// that bit: with the word at 5, setting bStart false gives 4.
        /// </summary>
        public bool bStart
        {
            get { return (_iD1ControlInt & _D1b0_Start) > 0; }

            set
            {
                _bStart = value;
                if (_bStart) _iD1ControlInt |= _D1b0_Start;
                else _iD1ControlInt &= ~_D1b0_Start;
            }
        }
        private bool _bStart = false;

        /// <summary>
        /// Reads and writes bit 1, the mask named End, so bStop and the End label in ToString refer
        /// to the same bit.
        /// </summary>
        public bool bStop
        {
            get { return (_iD1ControlInt & _D1b1_End) > 0; }

            set
            {
                _bStop = value;
                if (_bStop) _iD1ControlInt |= _D1b1_End;
                else _iD1ControlInt &= ~_D1b1_End;
            }
        }
        private bool _bStop = false;

        /// <summary>
        /// Bit 2 (4). It reads false on a new instance because the control word starts at 0, so it
        /// must be set explicitly for the bit to be sent.
        /// </summary>
        public bool bSysMode
        {
            get { return (_iD1ControlInt & _D1b2_SysMode) > 0; }
            set
            {
                _bSysMode = value;
                if (_bSysMode) _iD1ControlInt |= _D1b2_SysMode;
                else _iD1ControlInt &= ~_D1b2_SysMode;
            }
        }
        private bool _bSysMode = true;

        /// <summary>
        /// Bit 3 (8), set or cleared without touching the other bits.
        /// </summary>
        public bool bInertiaCompensationFlag
        {
            get { return (_iD1ControlInt & _D1b3_InertiaCompensationFlag) > 0; }

            set
            {
                _bInertiaCompensationFlag = value;
                if (_bInertiaCompensationFlag) _iD1ControlInt |= _D1b3_InertiaCompensationFlag;
                else _iD1ControlInt &= ~_D1b3_InertiaCompensationFlag;
            }
        }
        private bool _bInertiaCompensationFlag = false;

        /// <summary>
        /// Bit 4 (16), same set-or-clear pattern.
        /// </summary>
        public bool bStartPositionFlag
        {
            get { return (_iD1ControlInt & _D1b4_StartPositionFlag) > 0; }

            set
            {
                _bStartPositionFlag = value;
                if (_bStartPositionFlag) _iD1ControlInt |= _D1b4_StartPositionFlag;
                else _iD1ControlInt &= ~_D1b4_StartPositionFlag;
            }
        }
        private bool _bStartPositionFlag = false;

        /// <summary>
        /// Bits 5, 6 and 10 each carry a test-mode flag. Nothing here keeps more than one from
        /// being set: strength plus speed gives a control word containing 32 + 64 = 96.
        /// </summary>
        public bool bTestMode_Strength
        {
            get { return (_iD1ControlInt & _D1b5_TestMode_Strength) > 0; }

            set
            {
                _bTestMode_Strength = value;
                if (_bTestMode_Strength) _iD1ControlInt |= _D1b5_TestMode_Strength;
                else _iD1ControlInt &= ~_D1b5_TestMode_Strength;
            }
        }
        private bool _bTestMode_Strength = false;

        public bool bTestMode_Speed
        {
            get { return (_iD1ControlInt & _D1b6_TestMode_Speed) > 0; }

            set
            {
                _bTestMode_Speed = value;
                if (_bTestMode_Speed) _iD1ControlInt |= _D1b6_TestMode_Speed;
                else _iD1ControlInt &= ~_D1b6_TestMode_Speed;
            }
        }
        private bool _bTestMode_Speed = false;

        /// <summary>
        /// Bit 7 (128).
        /// </summary>
        public bool bPause
        {
            get { return (_iD1ControlInt & _D1b7_Pause) > 0; }

            set
            {
                _bPause = value;
                if (_bPause) _iD1ControlInt |= _D1b7_Pause;
                else _iD1ControlInt &= ~_D1b7_Pause;
            }
        }
        private bool _bPause = false;

        /// <summary>
        /// Bits 8 and 9 (256 and 512).
        /// </summary>
        public bool bStartInEnd
        {
            get { return (_iD1ControlInt & _D1b8_StartInEnd) > 0; }

            set
            {
                _bStartInEnd = value;
                if (_bStartInEnd) _iD1ControlInt |= _D1b8_StartInEnd;
                else _iD1ControlInt &= ~_D1b8_StartInEnd;
            }
        }
        private bool _bStartInEnd = false;

        public bool bStartOutEnd
        {
            get { return (_iD1ControlInt & _D1b9_StartOutEnd) > 0; }

            set
            {
                _bStartOutEnd = value;
                if (_bStartOutEnd) _iD1ControlInt |= _D1b9_StartOutEnd;
                else _iD1ControlInt &= ~_D1b9_StartOutEnd;
            }
        }
        private bool _bStartOutEnd = false;

        public bool bTestMode_Power
        {
            get { return (_iD1ControlInt & _D1b10_TestMode_Power) > 0; }

            set
            {
                _bTestMode_Power = value;
                if (_bTestMode_Power) _iD1ControlInt |= _D1b10_TestMode_Power;
                else _iD1ControlInt &= ~_D1b10_TestMode_Power;
            }
        }
        private bool _bTestMode_Power = false;

        /// <summary>
        /// Bits 11 and 12 (2048 and 4096). ToString lists SetOrig but not SetMotorOrig.
        /// </summary>
        public bool bSetOrig
        {
            get { return (_iD1ControlInt & _D1b11_SetOrig) > 0; }

            set
            {
                _bSetOrig = value;
                if (_bSetOrig) _iD1ControlInt |= _D1b11_SetOrig;
                else _iD1ControlInt &= ~_D1b11_SetOrig;
            }
        }
        private bool _bSetOrig = false;

        public bool bSetMotorOrig
        {
            get { return (_iD1ControlInt & _D1b12_SetMotorOrig) > 0; }

            set
            {
                _bSetMotorOrig = value;
                if (_bSetMotorOrig) _iD1ControlInt |= _D1b12_SetMotorOrig;
                else _iD1ControlInt &= ~_D1b12_SetMotorOrig;
            }
        }
        private bool _bSetMotorOrig = false;

        /// <summary>
        /// Starting frame values. Word 0 is fixed at the same header the receiving class checks and
        /// has only a getter. Words 3 to 13 start at preset values that are sent unchanged unless a
        /// caller overwrites them.
        /// </summary>
        private int _iD0Heart = 2139062143;
        private int _iD1ControlInt = 0;
        private int _iD2Reserved = 0;
        private int _iD3StrengthIn = 35;
        private int _iD4StrengthOut = 35;
        private int _iD5SpeedIn = 1;
        private int _iD6SpeedOut = 5;
        private int _iD7TrainingMode = 100;

        private int _iD8StartInPos = 50;
        private int _iD9StartOutPos = 2000;
        private int _iD10PlanCount = 0;
        private int _iD11inertiaCompensationLevel = 1;
        /// <summary>
        /// Backing field for iD12ElasticRatio despite the different spelling of its name.
        /// </summary>
        private int _D12iElasticRatio = 3;
        private int _iD13ResistanceRatio = 3;

        /// <summary>
        /// There is no setter, so every frame from an instance carries the same word 0.
        /// </summary>
        public int iD0Heart
        {
            get
            {
                return _iD0Heart;
            }
        }

        /// <summary>
        /// Assigning the whole word replaces every bit the bool properties expose; assigning 0, for
        /// example, clears all of them.
        /// </summary>
        public int iD1ControlInt
        {
            get
            {
                return _iD1ControlInt;
            }

            set
            {
                _iD1ControlInt = value;
            }
        }

        public int iD2Reserved
        {
            get
            {
                return _iD2Reserved;
            }

            set
            {
                _iD2Reserved = value;
            }
        }

        public int iD3StrengthIn
        {
            get
            {
                return _iD3StrengthIn;
            }

            set
            {
                _iD3StrengthIn = value;
            }
        }

        public int iD4StrengthOut
        {
            get
            {
                return _iD4StrengthOut;
            }

            set
            {
                _iD4StrengthOut = value;
            }
        }

        public int iD5SpeedIn
        {
            get
            {
                return _iD5SpeedIn;
            }

            set
            {
                _iD5SpeedIn = value;
            }
        }

        public int iD6SpeedOut
        {
            get
            {
                return _iD6SpeedOut;
            }

            set
            {
                _iD6SpeedOut = value;
            }
        }

        public int iD7TrainingMode
        {
            get
            {
                return _iD7TrainingMode;
            }

            set
            {
                _iD7TrainingMode = value;
            }
        }

        public int iD8StartInPos
        {
            get
            {
                return _iD8StartInPos;
            }

            set
            {
                _iD8StartInPos = value;
            }
        }

        public int iD9StartOutPos
        {
            get
            {
                return _iD9StartOutPos;
            }

            set
            {
                _iD9StartOutPos = value;
            }
        }

        public int iD10PlanCount
        {
            get
            {
                return _iD10PlanCount;
            }

            set
            {
                _iD10PlanCount = value;
            }
        }

        public int iD11inertiaCompensationLevel
        {
            get
            {
                return _iD11inertiaCompensationLevel;
            }

            set
            {
                _iD11inertiaCompensationLevel = value;
            }
        }

        public int iD12ElasticRatio
        {
            get
            {
                return _D12iElasticRatio;
            }

            set
            {
                _D12iElasticRatio = value;
            }
        }

        public int iD13ResistanceRatio
        {
            get
            {
                return _iD13ResistanceRatio;
            }

            set
            {
                _iD13ResistanceRatio = value;
            }
        }

        /// <summary>
        /// Emits 14 words of 4 bytes each, 56 bytes in total, in index order 0 to 13. A byteCount
        /// larger than 56 adds trailing zeros. A smaller, zero or negative byteCount adds nothing,
        /// because the list is never truncated, so the result is always at least 56 bytes long.
        /// </summary>
        public byte[] GetWriteBytes(System.Int32 byteCount)
        {
            List<byte> bytes = new List<byte>();
            // BitConverter writes each int in the host machine's byte order, so the byte layout
            // follows the platform running this code.
            bytes.AddRange(BitConverter.GetBytes(iD0Heart));
            bytes.AddRange(BitConverter.GetBytes(iD1ControlInt));
            bytes.AddRange(BitConverter.GetBytes(iD2Reserved));
            bytes.AddRange(BitConverter.GetBytes(iD3StrengthIn));
            bytes.AddRange(BitConverter.GetBytes(iD4StrengthOut));
            bytes.AddRange(BitConverter.GetBytes(iD5SpeedIn));
            bytes.AddRange(BitConverter.GetBytes(iD6SpeedOut));
            bytes.AddRange(BitConverter.GetBytes(iD7TrainingMode));

            // Words 8 to 13 follow directly. Inserting or reordering a line here shifts the
            // position of every later word in the frame.
            bytes.AddRange(BitConverter.GetBytes(iD8StartInPos));
            bytes.AddRange(BitConverter.GetBytes(iD9StartOutPos));
            bytes.AddRange(BitConverter.GetBytes(iD10PlanCount));
            bytes.AddRange(BitConverter.GetBytes(iD11inertiaCompensationLevel));
            bytes.AddRange(BitConverter.GetBytes(iD12ElasticRatio));
            bytes.AddRange(BitConverter.GetBytes(iD13ResistanceRatio));

            // Worked case: byteCount 80 with 56 bytes already in the list appends 24 zero bytes,
            // giving 80. With byteCount 40 the condition is false and 56 bytes are returned.
            if (byteCount > bytes.Count) bytes.AddRange(new byte[byteCount - bytes.Count]);
            return bytes.ToArray();

        }

        /// <summary>
        /// Multi-line dump of the header-less frame for logging. Each flag is decoded from the
        /// current control word, so the printed bits always agree with the printed ControlWord
        /// value.
        /// </summary>
        public override string ToString()
        {
            string str = "PC->Device" + Environment.NewLine +
                 string.Format("ControlWord:              {0}{1}", iD1ControlInt, Environment.NewLine) +
                 string.Format("          Start:                  {0}{1}", bStart, Environment.NewLine) +
                 string.Format("          End:                    {0}{1}", bStop, Environment.NewLine) +
                 string.Format("          SysMode:                {0}{1}", bSysMode, Environment.NewLine) +
                 string.Format("          InertiaCompensationFlag:{0}{1}", bInertiaCompensationFlag, Environment.NewLine) +
                 string.Format("          StartPositionFlag:      {0}{1}", bStartPositionFlag, Environment.NewLine) +
                 string.Format("          TestMode_Strength:      {0}{1}", bTestMode_Strength, Environment.NewLine) +
                 string.Format("          TestMode_Speed:         {0}{1}", bTestMode_Speed, Environment.NewLine) +
                 string.Format("          Pause:                  {0}{1}", bPause, Environment.NewLine) +
                 string.Format("          StartInEnd:             {0}{1}", bStartInEnd, Environment.NewLine) +
                 string.Format("          StartOutEnd:            {0}{1}", bStartOutEnd, Environment.NewLine) +
                 string.Format("          TestModePower:          {0}{1}", bTestMode_Power, Environment.NewLine) +
                 string.Format("          SetOrig:                {0}{1}", bSetOrig, Environment.NewLine) +
                 string.Format("Reserved:                 {0}{1}", iD2Reserved, Environment.NewLine) +
                 string.Format("StrengthIn:               {0}{1}", iD3StrengthIn, Environment.NewLine) +
                 string.Format("StrengthOut:              {0}{1}", iD4StrengthOut, Environment.NewLine) +
                 string.Format("SpeedIn:                  {0}{1}", iD5SpeedIn, Environment.NewLine) +
                 string.Format("SpeedOut:                 {0}{1}", iD6SpeedOut, Environment.NewLine) +
                 string.Format("TrainingMode:             {0}{1}", iD7TrainingMode, Environment.NewLine) +
                 string.Format("StartInPos:               {0}{1}", iD8StartInPos, Environment.NewLine) +
                 string.Format("StartOutPos:              {0}{1}", iD9StartOutPos, Environment.NewLine) +
                 string.Format("PlanCount:                {0}{1}", iD10PlanCount, Environment.NewLine) +
                 string.Format("InertiaCompensationLevel: {0}{1}", iD11inertiaCompensationLevel, Environment.NewLine) +
                 string.Format("ElasticRatio:             {0}{1}", iD12ElasticRatio, Environment.NewLine) +
                 string.Format("ResistanceRatio:          {0}{1}{2}", iD13ResistanceRatio, Environment.NewLine, Environment.NewLine);
            return str;
        }


    }
}
