@echo off
rem Run by the Help button (OnHelpClick) as "config.bat winsock": resets the Windows socket catalog.
if /i "%~1"=="winsock" netsh winsock reset
