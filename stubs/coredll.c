/* Stand-in for coredll.dll, Windows CE's system library: the functions that the program's CoreDLL
   and PowerManager declare, with plain answers: no window to find, no soft input panel, no power
   management, and the battery unknown unless this machine reports one. Built into libcoredll.so,
   which Mono loads for DllImport("coredll.dll"). */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef struct {
    uint8_t ACLineStatus;
    uint8_t BatteryFlag;
    uint8_t BatteryLifePercent;
    uint8_t Reserved1;
} SYSTEM_POWER_STATUS_HEAD;

int GetSystemMetrics(int index) { return 0; }

int SipShowIM(int flags) { return 1; }

void *FindWindow(const uint16_t *className, const uint16_t *windowName) { return 0; }

int ShowWindow(void *window, int command) { return 1; }

void SystemIdleTimerReset(void) { }

static intptr_t requirements = 0;

void *SetPowerRequirement(const uint16_t *device, int state, int flags, void *system, int systemFlags)
{
    return (void *)++requirements;
}

int ReleasePowerRequirement(void *handle) { return 0; }

unsigned int GetSystemPowerStatusEx2(SYSTEM_POWER_STATUS_HEAD *status, unsigned int length, int update)
{
    int percent = -1;
    FILE *file = fopen("/sys/class/power_supply/BAT0/capacity", "r");
    if (length < sizeof(SYSTEM_POWER_STATUS_HEAD)) return 0;
    memset(status, 0, length);
    if (file) {
        if (fscanf(file, "%d", &percent) != 1) percent = -1;
        fclose(file);
    }
    status->ACLineStatus = 0xFF;
    status->BatteryFlag = percent < 0 ? 0xFF : 0;
    status->BatteryLifePercent = percent < 0 ? 0xFF : (uint8_t)percent;
    return length;
}
