/*
 * Lists the possible outcomes of a test run.
 */
using System.Windows.Forms;

namespace NetConnectTest
{
    public enum TestResults { Undetermined, Pass, PartialFailure, Fail, NoChange }
}
