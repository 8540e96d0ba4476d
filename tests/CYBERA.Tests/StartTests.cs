/*
 * Starts the main window and checks that it becomes an MDI container with a Form_Connections
 * child. It then checks the Form_UserSetting view and write permission helpers for three user
 * levels. Last, it checks that a cloned Parameter does not share values or lists with its
 * original. The first two tests write to Settings.Instance, which is shared, so the assembly
 * attribute below makes all tests run one at a time.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]    // one ComManager, one Settings: tests take turns

namespace CYBERA.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensConnectionsWindowAsMdiChild()
        {
            Settings.Instance.UserLevel = USERLEVEL_E.UL_BASIC;     // level chosen, no dialog at start
            Form_Main main = new Form_Main(new string[0]);
            main.Show();
            // The child window may only appear once window messages are processed. The loop pumps
            // messages for at most 50 rounds of 20 ms, about one second, and stops as soon as any
            // MDI child exists.
            for (int i = 0; i < 50 && main.MdiChildren.Length == 0; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.Contains(main.MdiChildren, f => f is Form_Connections);
            Assert.True(main.IsMdiContainer);
            main.Close();
        }

        [Theory]
        [InlineData(USERLEVEL_E.UL_READONLY, (ushort)ACCESS_RIGHTS.VIEW, true, false)]
        [InlineData(USERLEVEL_E.UL_DEVELOPER, (ushort)ACCESS_RIGHTS.WRITE, true, true)]
        [InlineData(USERLEVEL_E.UL_BASIC, (ushort)0x0001, false, false)]      // level 0 only
        public void UserLevelPermissionsUseTwoBitsPerLevel(USERLEVEL_E level, ushort rights, bool view, bool write)
        {
            Settings.Instance.UserLevel = level;
            // Both helpers read the level set on the line above. With UL_BASIC, rights 0x0001 are
            // expected to grant neither view nor write.
            Assert.Equal(view, Form_UserSetting.UserLevelViewPermission(rights));
            Assert.Equal(write, Form_UserSetting.UserLevelWritePermission(rights));
            // AnyWrite is expected true exactly when rights equal WRITE, whatever the level, so
            // only the developer row expects true.
            Assert.Equal(rights == (ushort)ACCESS_RIGHTS.WRITE, Form_UserSetting.UserLevelAnyWritePermission(rights));
        }

        [Fact]
        public void ClonedParameterKeepsItsOwnValues()
        {
            Parameter origin = new Parameter();
            origin.parData.ValueU32 = 5;
            origin.parPD16_32.pd16Enums.Add(new PD16EnumEntry(1, "one"));
            // The copy changes both a scalar and a list after cloning. The original still holds 5
            // and one enum entry, which shows that neither parData nor pd16Enums is shared.
            Parameter user = (Parameter)origin.Clone();
            user.parData.ValueU32 = 7;
            user.parPD16_32.pd16Enums.Clear();
            Assert.Equal(5u, origin.parData.ValueU32);
            Assert.Single(origin.parPD16_32.pd16Enums);
        }
    }
}
