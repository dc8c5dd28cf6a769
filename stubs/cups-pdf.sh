#!/usr/bin/env bash
# 替身：打印机是这些机器没有的设备。此脚本在 CUPS 未运行时启动 cupsd，并加入 CUPS-PDF 打印队列作为默认打印机；
# 每次打印成为 ~/PDF（root 为 /root/PDF）下的一个 PDF 文件。
pgrep -x cupsd >/dev/null || cupsd
for Try in 1 2 3 4 5 6 7 8 9 10; do lpstat -r >/dev/null 2>&1 && break; sleep 1; done
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_noopt.ppd
lpadmin -d PDF
