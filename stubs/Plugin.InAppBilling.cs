// Stand-in for the in-app billing plug-in: the pages name its namespace in using lines but
// use none of its types, so the namespace is empty.
namespace Plugin.InAppBilling { }
