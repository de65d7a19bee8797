using System.Windows;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


/// <summary>
/// Shared drawing state. All fields are static, so every form and timer reads and writes the same
/// values.
/// </summary>
internal static class oscil
{
    public static int column = 0;   //столбцы
    public static int ordinate = 0; //(в данной программе - Линии)
    public static int couPoint = 0; //для Draw
    public static int numChannal10 = 5;    //5 Линий предыдущих
    /// <summary>
    /// Holds 500 samples, so valid indices are 0 to 499.
    /// </summary>
    public static int[] arrData = new int[500];

    //dynamic
    public static int[] arrDataChannal = new int[8]; //коды пришедшие в данном сеансе по  X. 7 АРУ SMP3
    public static int devider = 2;

}

/// <summary>
/// Per-session values received from the device. They are static, so each new session overwrites the
/// previous one.
/// </summary>
internal static class inOutData
{
    public static byte command1 = 0;             //принимаемая в данном сеансе 1 байт команда (кнопки,доп.клавиши,вкл., прит.)
    public static byte command2 = 0;             //принимаемая в данном сеансе 2 байт команда (АРУ 2 X)
    public static byte command3 = 0;             //принимаемая в данном сеансе 3 байт команда (АРУ 3 X)
    public static bool signCommand = false;      //были ли кнопки
    public static bool signTogg = false;         //сигнал строб
    public static int[] arrDataChannal = new int[8]; //коды пришедшие в данном сеансе по  X. 7 АРУ SMP3
}


internal static class RuntimeFlags
{
    public static byte selectTimer = 1;       //опрашивать  1-15 читать USB , 2-дорисовывать ECG
    public static byte kindECG = 1;           //рисовать 0-Bits, 1-vol/mm
    public static bool startCollectionCardioIntervals = false;  //уже пошел до 502 сбор интервалов
    public static bool firstStartUSB = false;     //для первого входа в программу, чтобы отслеживать включение-выключение USB
    public static bool flagShowNumInArrayOfIntervals = false;  //циклически просматривать массив
    public static bool flagDelay = false;     //учитывать задержку при стоячем-лежачем положениях
    public static bool flagBlinkNameOfPatient = false;  //мигание без нажатия на названия
    public static bool flagReadUSBData = false;  //чтение порций по 505 байт
    public static int modeOfShow = 0;         //0-Волны,1 Спектэфф,2- в РХС,3 - IR  ИНДЕКС НАПРЯГ
    public static int couBytes = 0;          //для отслеживания наличия USB
    public static int delay = 0;            //для прорисовки в начале процесса нулей из-за заполнения массива ( FillArray...)
    public static int expandForm = 0;       //0-нормальная 800х600, 1 -растянутая по горизонтали в 1024
    public static int couBlinkNameOfPatient = 0; //для мигания без нажатия на названия
    public static int numInArrForCorrect = 0;       //номер для циклического просмотра массива и коррекции данных
    public static int erunda = 0;            //отладочный счет
    public static string oldNameOfPatient = ""; //для разных заполнений при смене пациента
}




/// <summary>
/// All results and buffers are static and are allocated once, by the static initializer, the first
/// time Calc is touched.
/// </summary>
internal static class Calc
{
    public static int age;
    public static double LfHfRatio;
    public static double ModeValue;
    public static double AmplitudeModeValue;
    public static double ContrastIndex;
    public static double Stamina;
    public static double ModeRangeRatio;
    public static double TensionIndex;
    public static double VLFProc;
    public static double LFProc;
    public static double HFProc;
    public static double TPProc;
    public static double devTP;
    public static double LfHfDeviation;
    public static double devAMo;
    public static double devInd;
    public static double ageInd;

    public static int couInterval = 0;          //счетчик кардиоинтервалов
    public static int auxCouInterval = 5;      //для отбраковки при стабилизации 
    public static bool signMaxADC = false;
    /// <summary>
    /// These two arrays hold 502 entries, two more than arrIntervalDataCorrected, so copying into
    /// that array must stop at index 499.
    /// </summary>
    public static int[] arrIntervalData = new int[502];
    public static int[] arrIntervalDataModify = new int[502];
    public static int[] arrDelay = new int[10];
    public static int[] arrIntervalDataCorrected = new int[500];
    public static byte[] arrIntervalBytes = new byte[1010];
    public static int couCardioInterval = 0; //счетчик кардиоинтервалов
    public static int rhitm = 0;
    public static int rhitmNew = 0;
    public static int rhitmOld = 0;
    public static int couRhitm = 0;
    public static int oldCardInterv = 0;
    public static int newCardInterv = 0;
    public static int auxTogg = 5; //секунда нужна для задержки работы программы при старте-пока заполняется окно на 5 сек.

    public static int couForCalcAverage = 0; //счетчик 6 кардиоинтервалов
    public static int oldData1ADC = 0;
    public static int oldData2ADC = 0;
    public static int newDataADC = 0;

    public static int max = 0;
    public static int numInTransformArr = 0;

    public static string rfile = "";
    public static double numMinForVLF;
    public static double numMaxForVLF;
    public static double numMinForLF;
    public static double numMaxForHF;
    /// <summary>
    /// Every spectral buffer has 4000 entries, matching the second dimension of arrSin and arrCos.
    /// </summary>
    public static double[] RealPartBuffer = new double[4000];
    public static double[] RealPart = new double[4000];
    public static double[] ImagPartBuffer = new double[4000];
    public static double[] ImagPart = new double[4000];
    public static double[] fourierAmpl = new double[4000];
    public static double[] arrIntervalDataAfterIDFT = new double[4000];
    public static double[] fourierCoeff = new double[4000];
    public static double[] transformCardioInterval = new double[4000];

    public static int couDelay = 0;
    public static int numAdaptCondition = 0;
    public static int[] arrMediana = new int[5];

    /// <summary>
    /// 31 bins, indices 0 to 30.
    /// </summary>
    public static int[] arrayForGystogram = new int[31];
    public static int[] auxArrForCalcParamBaevsky = new int[4000];
    public static int[] arrScale = new int[4000];

    public static double VlfPower=0;
    public static double LfPower=0;
    public static double HfPower=0;
    public static double TotalPower=0;
    public static double maxGystogram=0;

    /// <summary>
    /// These defaults are the over-35 values named in the comments; younger ages use 3600 and 2.
    /// </summary>
    public static double TPNorm = 3000;//3600 до 35лет,  3000 после
    public static double TpCoefficient = 1.6;  //2 до35лет,1.6 после
    /// <summary>
    /// Thresholds descend: 0.95 &gt; 0.75 &gt; 0.65 &gt; 0.35 &gt; 0.15.
    /// </summary>
    public static double indTensionHigh = 0.95;
    public static double indTensionMiddle = 0.75;
    public static double indTensionLow = 0.65;
    public static double indTensionVeryLow = 0.35;
    public static double indTensionVeryVeryLow = 0.15;
    /// <summary>
    /// Each table is 2000 × 4000 = 8,000,000 doubles, about 64 MB, so the pair costs about 128 MB
    /// as soon as Calc is first accessed.
    /// </summary>
    public static double[,] arrSin = new double[2000, 4000];
    public static double[,] arrCos = new double[2000, 4000];
    
    public static bool sittLaying = true;//лежа-true,сидя -false

    public static double[] arrIntervalDataExample = new double[502];//массив исходных данных для отладки преобразоания ФУРЬЕ
    public static double[] arrMedianaDouble = new double[6];//нормир интервалы

    public static double[] arrTimeNormal = new double[502]; //время сформированное на основе нормированных интервалов
    public static double[] arrTimeTransform = new double[4000]; //на основе частоты

    public static double minCardioInterval = 3000;

    public static double sumCardioIntervals = 0;

    /// <summary>
    /// Limits ascend: 80 &lt; 100 &lt; 140 &lt; 200.
    /// </summary>
    public static double maxTraining = 80;
    public static double maxMildActivation = 100;
    public static double maxHighActivation = 140;
    public static double maxOveractivation = 200;
}
