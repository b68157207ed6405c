/*
 * Empty test fixture for Connect that declares no tests or setup.
 */
using SelroLia;
using SelroLia.Test;

namespace Obrorex.Tests
{
 [TestFixture()]
 public class ConnectTests
 {

 }
}
