/*
 * Switches for trying the game by hand. All are off in a normal build.
 */
namespace ElbeLor.Pelnoro.Core
{
    public class TestConfig
    {
        private static TestConfig instance;

        public static TestConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TestConfig();
                }
                return instance;
            }
        }

        public bool CheckLevel;
        public bool TestSpin;
        public bool TestSuperSale;
        public bool TestLevel;
        public bool Silence;
        public int level;
        public int coin;
        public int ExtraWord;
    }
}
