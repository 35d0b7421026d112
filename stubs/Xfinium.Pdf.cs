// Stand-in for the Xfinium.Pdf library, which no registry serves: the pages name its
// namespaces in using lines but use none of its types, so the namespaces are empty.
namespace Xfinium.Pdf { }
namespace Xfinium.Pdf.Advanced { }
namespace Xfinium.Pdf.Graphics { }
namespace Xfinium.Pdf.ColorSpaces { }
