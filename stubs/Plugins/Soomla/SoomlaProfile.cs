// Stands in for the SOOMLA Profile social sign-in namespace; the game imports it and calls none of it
// (sign-in goes through GCFacebookManager).
namespace Soomla.Profile
{
}
