/*
 * Declares a callback delegate that reports a result and level.
 */
using System.Windows.Forms;

namespace EasyDataTransferUI
{
    public delegate void FirstSettingsDelegate(int result, int level);
}
