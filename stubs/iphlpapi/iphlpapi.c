/*
 * Stand-in for Windows' iphlpapi.dll on Linux: only GetBestInterface, which the
 * engine declares by DllImport (CaptureDeviceHelper.cs, NetworkDevice.cs).
 * Built into libiphlpapi.dll.so, the name .NET on Linux loads for "iphlpapi.dll".
 *
 * DestAddr is the IPv4 address in network byte order (as in Windows' IPAddr).
 * BestIfIndex gets the kernel's index of the interface that routes to it, the
 * index .NET's GetIPv4Properties().Index reports on Linux.
 */
#include <stdint.h>
#include <string.h>
#include <unistd.h>
#include <arpa/inet.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <netinet/in.h>
#include <sys/socket.h>

#define NO_ERROR 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_CAN_NOT_COMPLETE 1003

int GetBestInterface(uint32_t DestAddr, uint32_t *BestIfIndex)
{
    struct sockaddr_in dst, src;
    socklen_t len = sizeof(src);
    struct ifaddrs *ifs, *ifa;
    unsigned int index = 0;
    int sock;

    if (BestIfIndex == NULL)
        return ERROR_INVALID_PARAMETER;

    /* Connecting a UDP socket sends nothing; the kernel picks the route and its source address. */
    memset(&dst, 0, sizeof(dst));
    dst.sin_family = AF_INET;
    dst.sin_port = htons(9);
    dst.sin_addr.s_addr = DestAddr;
    sock = socket(AF_INET, SOCK_DGRAM, 0);
    if (sock < 0)
        return ERROR_CAN_NOT_COMPLETE;
    if (connect(sock, (struct sockaddr *)&dst, sizeof(dst)) != 0
        || getsockname(sock, (struct sockaddr *)&src, &len) != 0)
    {
        close(sock);
        return ERROR_CAN_NOT_COMPLETE;
    }
    close(sock);

    /* The interface that holds that source address. */
    if (getifaddrs(&ifs) != 0)
        return ERROR_CAN_NOT_COMPLETE;
    for (ifa = ifs; ifa != NULL && index == 0; ifa = ifa->ifa_next)
    {
        if (ifa->ifa_addr != NULL && ifa->ifa_addr->sa_family == AF_INET
            && ((struct sockaddr_in *)ifa->ifa_addr)->sin_addr.s_addr == src.sin_addr.s_addr)
            index = if_nametoindex(ifa->ifa_name);
    }
    freeifaddrs(ifs);

    if (index == 0)
        return ERROR_CAN_NOT_COMPLETE;
    *BestIfIndex = index;
    return NO_ERROR;
}
